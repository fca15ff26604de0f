/*
 * Keeps one audio player alive across scene loads and plays a clip from _AudioClips by index on
 * the attached AudioSource.
 */
using UnityEngine;

public class OneShotAudioPlayer : MonoBehaviour {

    public AudioClip[] _AudioClips;

    void Start() {

        DontDestroyOnLoad(this.gameObject);
    }

    public void PlayOneShot(int aIndexOfClip) {
        try {
            // A bad index or a missing AudioSource throws here and is swallowed, so nothing plays.
            GetComponent<AudioSource>().clip = _AudioClips[aIndexOfClip];
            GetComponent<AudioSource>().Play();                      
        } catch (System.Exception) {

        }
    }

    // Update is called once per frame
    void Update() {

    }
}
