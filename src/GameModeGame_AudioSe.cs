/*
 * Drives one AudioSource for looping vehicle sounds. PlayGameSe swaps in one of three clips by
 * SE_GAME_ID value and restarts playback, and Pitch and Volume write straight to the source. All
 * three clips share that single source, so starting one replaces whichever was playing.
 */
using UnityEngine;

public class GameModeGame_AudioSe : MonoBehaviour {

    public enum SE_GAME_ID
    {
        ENGINE_LOOP,		//エンジン		ループ
        AIR_LOOP,			//空気			ループ
        MUFFLER_LOOP		//マフラー		ループ
    }

    public AudioClip se_engine_loop;
    public AudioClip se_air_loop;
    public AudioClip se_muffler_loop;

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

    /// <summary>
    /// An id outside the enum values leaves the current clip and playback untouched.
    /// </summary>
    public void PlayGameSe(int id)
    {
        //engine loop
        if (id == (int)SE_GAME_ID.ENGINE_LOOP)
        {
            this.audio.clip = this.se_engine_loop;
            this.audio.Play();
            this.audio.loop = true;
        }
        //air loop
        else if (id == (int)SE_GAME_ID.AIR_LOOP)
        {
            this.audio.clip = this.se_air_loop;
            this.audio.Play();
            this.audio.loop = true;
        }
        //マフラー
        else if (id == (int)SE_GAME_ID.MUFFLER_LOOP)
        {
            this.audio.clip = this.se_muffler_loop;
            this.audio.Play();
            this.audio.loop = true;
        }
    }
}
