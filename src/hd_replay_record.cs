/*
 * Reports rep_flg; hd_sound_effect skips its sound output while it is 1.
 */
using UnityEngine;

public class hd_replay_record : MonoBehaviour {
	private int 		rep_flg;
	public hd_replay_record(){
	}

	public int H_Replay_Record_Mode_Get(){
		return rep_flg;
	}
}
