/*
 * Plays a fire sound as a one-shot of the clip loaded into the AudioSource in Awake, so
 * overlapping calls layer instead of restarting.
 */
using UnityEngine;

public class GameModeGame_AudioSeFire : MonoBehaviour {

    public AudioClip se_fire;

    void Awake()
    {
        this.audio.clip = this.se_fire;
    }

    public void Stop()
    {
        this.audio.Stop();
    }

    public void Pitch(float pitch)
    {
    }

    public void Volume(float vol)
    {
    }

    public void Play()
    {
        this.audio.PlayOneShot(this.audio.clip);
    }
}
