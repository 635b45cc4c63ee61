/*
 * Plays a single looping brake clip on this object's AudioSource; Pitch and Volume pass through
 * unclamped and StopGameSe halts it.
 */
using UnityEngine;

public class GameModeGame_AudioSeBrake : MonoBehaviour {

    public AudioClip se_brake_loop;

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
        this.audio.volume = vol;
    }

    public void Play()
    {
        this.audio.clip = this.se_brake_loop;
        this.audio.Play();
        this.audio.loop = true;
    }
}
