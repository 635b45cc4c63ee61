/*
 * Plays one of three background music clips, set in the inspector, on this object's AudioSource.
 * PlayBgm picks the clip by an integer that matches BGM_ID. The countdown and game over sequences
 * below call it to switch tracks.
 */
using UnityEngine;

public class GameModeGame_AudioBgm : MonoBehaviour {

	public enum BGM_ID
	{
		TITLE_LOOP,			//ゲームタイトル　ループ
		GAME_LOOP,			//ゲーム画面	ループ
		GAME_OVER_LOOP		//ゲームオーバー　ループ
	}

	public AudioClip bgm_title_loop;
	public AudioClip bgm_game_loop;
	public AudioClip bgm_game_over_loop;

	public void StopGameBgm()
	{
		this.audio.Stop();
	}

	public void Pitch(float pitch)
	{
	}

	public void Volume(float vol)
	{
	}

	public void PlayBgm(int id)
	{
		//bgmタイトル ループ
		if (id == (int)BGM_ID.TITLE_LOOP)
		{
			this.audio.clip = this.bgm_title_loop;
			this.audio.Play();
			this.audio.loop = true;
		}

		//bgm ゲーム画面 ループ
		if (id == (int)BGM_ID.GAME_LOOP)
		{
			this.audio.clip = this.bgm_game_loop;
			this.audio.Play();
			this.audio.loop = true;
		}

		//bgm ゲームオーバー ループ
		if (id == (int)BGM_ID.GAME_OVER_LOOP)
		{
			this.audio.clip = this.bgm_game_over_loop;
			this.audio.Play();
			// Unlike the other two tracks, the game over clip is not looped, so it plays through
			// once.
			this.audio.loop = false;
		}
	}
}
