/*
 * Plays wall and car collision sounds for one car per call. Awake fetches the game, engine,
 * car-hit and two audio components, then zeroes four wait counters. H_Gl_Hit_Se_Calc reads four
 * wall-hit bits and plays the hit sound for a bit only once that bit's counter has passed 16. It
 * then plays the hit sound again if the car struck an opponent hard enough.
 */
using UnityEngine;

public class hd_hit_se_effect : MonoBehaviour {

	//--重複時の対処法
	public enum H_HIT_SE_WEIT_COUNT_BUF {
		MAX			=	4,
	}

	public enum H_HIT_SE_WEIT_FLAME
	{
		MAX			=	16
	}

	private GameModeGame					script_game;
	private hd_ez_car_engine				script_hd_ez_car_engine;

	private GameModeGame_AudioSeHit			script_AudioHit;
	private GameModeGame_AudioSeFire		script_AudioFire;
	private hd_car_race_car_hit				script_car_hit;

	private	int[]							hit_se_weit_count;

	public hd_hit_se_effect () {
	}

	// Use this for initialization
	private void Awake () {
		hit_se_weit_count		=	new int[ (int)H_HIT_SE_WEIT_COUNT_BUF.MAX ];

		//-----
		script_game				= GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();

		script_AudioHit			= GameObject.Find("AudioSeHit").GetComponent<GameModeGame_AudioSeHit>();
		script_AudioFire		= GameObject.Find("AudioSeFire").GetComponent<GameModeGame_AudioSeFire>();
		script_car_hit			= Camera.mainCamera.GetComponent<hd_car_race_car_hit>();

		H_Gl_Hit_Se_Init();

	}

	private void H_Gl_Hit_Se_Init() {
		int l_cd;

		for (l_cd=0; l_cd < (int)H_HIT_SE_WEIT_COUNT_BUF.MAX; l_cd++) {
			hit_se_weit_count[l_cd]	=	0;
		}
	}

	public void H_Gl_Hit_Se_Calc(int ctrl_id) {
		int							bit;

		bit=script_hd_ez_car_engine.EzCarEngineStatusBitWallHitGet( ctrl_id );

		//とりあえず壁ヒットＳＥ
		if (hit_se_weit_count[0] > (int)H_HIT_SE_WEIT_FLAME.MAX) {
			if((bit & 1) != 0){
				script_AudioHit.Volume( script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[0] );
				script_AudioHit.Play();
				// Only bits 1 and 2 also call BreakPartsFlgOn(2).
				script_game.BreakPartsFlgOn( 2 );
				
			}
		}
		else {
			hit_se_weit_count[0]++;
		}
		if (hit_se_weit_count[1] > (int)H_HIT_SE_WEIT_FLAME.MAX) {
			if((bit & 2) != 0){
				script_AudioHit.Volume( script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[1] );
				script_AudioHit.Play();
				script_game.BreakPartsFlgOn( 2 );
			}			
		}
		else {
			hit_se_weit_count[1]++;
		}

		if (hit_se_weit_count[2] > (int)H_HIT_SE_WEIT_FLAME.MAX) {
			if((bit & 4) != 0){
				script_AudioHit.Volume( script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[2] );
				script_AudioHit.Play();
			}
		}
		else {
			hit_se_weit_count[2]++;
		}

		if (hit_se_weit_count[3] > (int)H_HIT_SE_WEIT_FLAME.MAX) {
			if((bit & 8) != 0){
				script_AudioHit.Volume( script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[3] );
				script_AudioHit.Play();
			}
		}
		else {
			hit_se_weit_count[3]++;
		}

		if ( (bit & 1) != 0) {
			hit_se_weit_count[0] = 0;
		}
		if ( (bit & 2) != 0) {
			hit_se_weit_count[1] = 0;
		}
		if ( (bit & 4) != 0) {
			hit_se_weit_count[2] = 0;
		}
		if ( (bit & 8) != 0) {
			hit_se_weit_count[3] = 0;
		}

		//車両／対戦車ヒットＳＥ

		if( script_car_hit.H_Cars_Hit_Manager_Hit_Bit_Get( ctrl_id ) != 0){

			// The opponent hit length times 3 becomes the volume; at a length of 0.05 or less
			// (0.15 after scaling) no sound plays.
			float l_f		= script_car_hit.H_Cars_Hit_Manager_Enemy_Hit_Length_Get( ctrl_id ) * 3.0f;

			if(l_f > 0.15f){
				script_AudioHit.Volume( l_f );
				script_AudioHit.Play();
			}
		}


		//ブースター上昇中はギア変更SE
		if(script_game.h_car_race[ctrl_id].control_info.gear_change_flg == 1){

		}

	}
}
