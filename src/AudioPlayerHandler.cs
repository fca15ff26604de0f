using UnityEngine;

/// <summary>
/// On "AudioSourceForEvents": plays the game's effect sounds; callers check
/// BackgroundMusicHandler.mIsMusic first.
/// </summary>
public class AudioPlayerHandler : MonoBehaviour
{
    public AudioClip[] clips;

    public void PlayOneShotAudio(int aIndex)
    {
        GetComponent<AudioSource>().PlayOneShot(clips[aIndex]);
    }
}
