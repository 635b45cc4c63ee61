/*
 * Plays the background clip chosen by a BGM_ID value, looping, on this object's audio source.
 */
using UnityEngine;

public class AudioBgm : MonoBehaviour {

	public enum BGM_ID{
		GAME_BGM,
	};
	
	public AudioClip game_bgm;

	public void Awake(){
	}

	public void StopBgm(){
		audio.Stop();
	}
	
	public void PlayBgm(int id){

		if( id == (int)BGM_ID.GAME_BGM ){
			audio.clip = game_bgm;
		}

		audio.Play();

		audio.loop = true;
		
	}

	// Update is called once per frame
	void Update () {
	}
}
