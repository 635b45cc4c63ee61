/*
 * Plays short system sound effects on this object's audio source, choosing the clip by an integer
 * SE_SYSTEM_ID value.
 */
using UnityEngine;

public class AudioSeSystem : MonoBehaviour {
	
	public enum SE_SYSTEM_ID{
		SYS_TITLE_PUSH_BUTTON,
		SYS_COUNT_DOWN,
		SYS_COUNT_GO,
	};
	
	public AudioClip se_sys_title_push_button;
	public AudioClip se_count_down;
	public AudioClip se_count_go;
	
	public void Awake(){
	}

	//Ãß²Ý­Þ20140604
	public void StopSystemSe(){
		audio.Stop();
	}


	public void PlaySystemSe(int id){

		if( id == (int)SE_SYSTEM_ID.SYS_TITLE_PUSH_BUTTON ){
			audio.clip = se_sys_title_push_button;
		}

		//ÔÏ°½Àß×ÀÞ20140604
		if( id == (int)SE_SYSTEM_ID.SYS_COUNT_DOWN ){

			audio.clip = se_count_down;
		}
		//ÔÏ°½Àß×ÀÞ20140604
		if( id == (int)SE_SYSTEM_ID.SYS_COUNT_GO ){

			audio.clip = se_count_go;
		}

		// PlayOneShot lets effects overlap; an id matching no case replays whichever clip was
		// assigned last.
		audio.PlayOneShot( audio.clip );

	}
	
}
