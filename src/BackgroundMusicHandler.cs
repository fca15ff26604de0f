using UnityEngine;

/// <summary>
/// On "AudioSourceBackgroundMusic", kept across scenes so the music goes on into the game: plays
/// the music tracks in clips, only while sound is on.
/// </summary>
public class BackgroundMusicHandler : MonoBehaviour
{
    public AudioClip[] clips;

    /// <summary>
    /// Whether sound is on; read before every effect sound.
    /// </summary>
    public static bool mIsMusic
    {
        get { return EntryExitDialogHandler.mIsSoundEnable; }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starts track aIndex from its beginning.
    /// </summary>
    public void PlayBackgroundMusic(int aIndex, bool aLoop)
    {
        if (!EntryExitDialogHandler.mIsSoundEnable)
        {
            return;
        }
        AudioSource lSource = GetComponent<AudioSource>();
        lSource.clip = clips[aIndex];
        lSource.loop = aLoop;
        lSource.Play();
    }

    /// <summary>
    /// Switches to track aIndex, leaving it playing when it already is.
    /// </summary>
    public void PlayBackgroundMusic1(int aIndex, bool aLoop)
    {
        AudioSource lSource = GetComponent<AudioSource>();
        if (lSource.isPlaying && lSource.clip == clips[aIndex])
        {
            return;
        }
        PlayBackgroundMusic(aIndex, aLoop);
    }

    public void StopBackgroundMusic()
    {
        GetComponent<AudioSource>().Stop();
    }
}
