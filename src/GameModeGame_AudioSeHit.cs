/*
 * Plays a hit sound as a one-shot of the clip loaded in Awake, so repeated Play calls overlap
 * rather than restart.
 */
using UnityEngine;

public class GameModeGame_AudioSeHit : MonoBehaviour {

    public AudioClip se_hit;

    void Awake()
    {
        this.audio.clip = this.se_hit;
    }

    public void StopGameSe()
    {
        this.audio.Stop();
    }

    public void Pitch(float pitch)
    {
        this.audio.pitch = pitch;
    }

    public void Volume(float vol)
    {
        // Clamped to 0..1, e.g. 1.4 becomes 1 and -0.2 becomes 0.
        if (vol < 0f) vol = 0f;
        else if (vol > 1f) vol = 1f;

        this.audio.volume = vol;
    }

    public void Play()
    {
        this.audio.PlayOneShot(this.audio.clip);
    }
}
