/*
 * Plays a single looping clip on this object's AudioSource; Pitch and Volume pass through
 * unclamped and StopGameSe halts it.
 */
using UnityEngine;

public class GameModeGame_AudioSeSkil : MonoBehaviour {

    public AudioClip se_skil_loop;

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
        this.audio.clip = this.se_skil_loop;
        this.audio.Play();
        this.audio.loop = true;
    }
}
