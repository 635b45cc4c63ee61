/*
 * Turns one car's engine, tire and brake state into pitch and volume for the engine, muffler, skid
 * and brake sounds. Awake links the game data, engine, math and replay components and four audio
 * sources, resets the engine sound state and starts the brake sound silently.
 * H_Sound_Effect_Engine builds an engine-sound rpm on a 0 to 8191 scale from the needle value plus
 * smoothed offsets for jumps, wall hits, slip and drift. It writes that rpm into the car's
 * engine_info and, unless replay mode is 1, sets pitch and volume from it. Skid and brake levels
 * follow.
 */
using UnityEngine;

public class hd_sound_effect : MonoBehaviour {
	public struct H_SOUND_EFFECT{
		public H_ENGINE_SUB					engine;
	}


	public struct H_ENGINE_SUB{
		public bool							wall_hit_weit_flg;
		public int							wall_hit_weit_count;
		public float						drift_rate_interpolat;
		public float						rpm_reaction_interpolat;
		public float						rpm_interpolat;
	}


	private GameModeGame					script_game;
	private hd_ez_car_engine				script_hd_ez_car_engine;
	private Math							script_math;
	private hd_replay_record				script_replay_record;

	private GameModeGame_AudioSe			script_game_se;
	private GameModeGame_AudioSeMuffler		script_AudioSeMuffler;
	private GameModeGame_AudioSeSkil		script_AudioSeSkil;
	private GameModeGame_AudioSeBrake		script_AudioSeBrake;

	/// <summary>
	/// Static, so all instances and every car passed in share one set of smoothed values, and each
	/// Awake resets them.
	/// </summary>
	private static H_SOUND_EFFECT			h_sound_effect;

	private int	gear_change_mute_count;

	private	float							H_SOUND_EFFECT_ENGINE_JUMP_DIFFERENCE	=	1800.0f;	//ジャンプ時のエンジン回転数差
	private float							H_SOUND_EFFECT_ENGINE_WALL_HIT_DOWN_DIFFERENCE	=	2900.0f;	//壁ヒット時の回転数下がり度
	private float							H_SOUND_EFFECT_ENGINE_DRIFT_CHANGE_PRESSURE_DIFFERENCE	=	3100.0f;
	private int								H_SOUND_EFFECT_ENGINE_WALL_HIT_FLAME	=	4;	//壁ヒットフレーム数


	public hd_sound_effect(){
	}
	
	// Use this for initialization
	private void Awake () {

		//--scriptlink
		script_game				= GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		script_hd_ez_car_engine	= Camera.mainCamera.GetComponent<hd_ez_car_engine>();
		script_math				= Camera.mainCamera.GetComponent<Math>();
		script_replay_record	= Camera.mainCamera.GetComponent<hd_replay_record>();

		script_game_se			= GameObject.Find("AudioGameSe").GetComponent<GameModeGame_AudioSe>();
		script_AudioSeMuffler	= GameObject.Find("AudioSeMuffler").GetComponent<GameModeGame_AudioSeMuffler>();
		script_AudioSeSkil		= GameObject.Find("AudioSeSkil").GetComponent<GameModeGame_AudioSeSkil>();
		script_AudioSeBrake		= GameObject.Find("AudioSeBrake").GetComponent<GameModeGame_AudioSeBrake>();
		//-----
		H_Sound_Effect_Init();

		script_AudioSeBrake.Volume(0);
		// The brake source is started only here, at volume 0; later calls change only its volume.
		script_AudioSeBrake.Play();
	}

	private void H_Sound_Effect_Init(){
		h_sound_effect.engine.wall_hit_weit_flg		= false;
		h_sound_effect.engine.wall_hit_weit_count	= 0;
		h_sound_effect.engine.drift_rate_interpolat	= 0.0f;
		h_sound_effect.engine.rpm_interpolat		= 0.0f;
	}


	public void H_Sound_Effect_Engine( int ctrl_id ){

		float rpm_offset_target=0;


		//回転数
		float l_rpm_to_int				= script_game.h_car_race[ctrl_id].engine_info.rpm_needle_sound * (8191.0f - H_SOUND_EFFECT_ENGINE_JUMP_DIFFERENCE);

		if ( script_game.h_car_race[ctrl_id].tiya_info.jump_flg_se == true ){
			rpm_offset_target = 8191.0f - l_rpm_to_int;
		}

		//壁ヒット時の待ちカウント設定
		if( ( script_game.h_car_race[ctrl_id].tiya_info.jump_flg == false )&&
			( script_hd_ez_car_engine.EzCarEngineStatusBitWallHitGet(ctrl_id) != 0 ) &&
			( (l_rpm_to_int + h_sound_effect.engine.rpm_interpolat) > 2000.0f ) ){
			// The count is set to 4 and decremented on the same call, so the wall-hit flag holds
			// for the trigger call and the next two (3, 2, 1), then clears. Triggering needs the
			// car on the ground and an rpm above 2000.
			h_sound_effect.engine.wall_hit_weit_count = H_SOUND_EFFECT_ENGINE_WALL_HIT_FLAME;
		}
		h_sound_effect.engine.wall_hit_weit_count--;
		if( h_sound_effect.engine.wall_hit_weit_count < 0 ){
			h_sound_effect.engine.wall_hit_weit_count = 0;
		}
		if( h_sound_effect.engine.wall_hit_weit_count > 0){
			h_sound_effect.engine.wall_hit_weit_flg = true;
		}
		else{
			h_sound_effect.engine.wall_hit_weit_flg = false;
		}

		if(h_sound_effect.engine.wall_hit_weit_flg == true){
			// A wall hit replaces any jump target with -2900.
			rpm_offset_target =						-H_SOUND_EFFECT_ENGINE_WALL_HIT_DOWN_DIFFERENCE;
		}

		//ＲＰＭのエンジン音の食い違い解消技
		h_sound_effect.engine.rpm_interpolat		= script_math.CalcTraceIdast1dCalc( h_sound_effect.engine.rpm_interpolat, rpm_offset_target, 0.19f );

		script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191	=	(int)l_rpm_to_int + (int)h_sound_effect.engine.rpm_interpolat;

		//ジャンプのスリップ時ＲＰＭダウン
		script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191	-=	(int)(script_game.h_car_race[ctrl_id].tiya_info.slip_rate * 6600.0f);
		//ドリフト時入力が変わると発生
		float	l_drift_rate;

		l_drift_rate = script_game.h_car_race[ctrl_id].shassi_info.drift_rate * 1.6f;
		// The drift target is drift_rate × 1.6 capped at 1, so a drift_rate of 0.625 or more aims
		// at the full 3100 added below.
		if ( l_drift_rate > 1.0f ) { l_drift_rate = 1.0f; }
		h_sound_effect.engine.drift_rate_interpolat = script_math.CalcTraceIdast1dCalc(
			h_sound_effect.engine.drift_rate_interpolat, l_drift_rate, 0.10f );

		script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191 = 
			script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191 +
				((int)(h_sound_effect.engine.drift_rate_interpolat * H_SOUND_EFFECT_ENGINE_DRIFT_CHANGE_PRESSURE_DIFFERENCE) );
		
		//ＳＥ関係
		if( script_replay_record.H_Replay_Record_Mode_Get() != 1 ){
			float l_sound_wk = script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191;
			
			// At rpm 8191, the engine pitch is about 0.90 and the muffler pitch about 0.86.
			script_game_se.Pitch( 0.1f + ( l_sound_wk * 0.000098f ) );
			script_AudioSeMuffler.Pitch( 0.7f + ( l_sound_wk * 0.00008f / 4.0f ) );

			//音量調整
			float l_vol = script_game.h_car_race[ctrl_id].engine_info.rpm_sound_8191;
			l_vol /= 8191.0f;
			// Volume is rpm/8191 plus 0.19: for example, rpm 4096 gives 0.69. It is capped at 0.76
			// below.
			l_vol += 0.19f;

			if(script_game.h_car_race[ctrl_id].control_info.gear_change_flg == 1){
				// gear_change_mute_count mutes the engine while gear_change_flg is 1 and for 9 more
				// frames after. It is shared by all cars.
				gear_change_mute_count = 10;
			}
			else {
				gear_change_mute_count--;
				if(gear_change_mute_count < 0){
					gear_change_mute_count = 0;
				}
			}
			if(gear_change_mute_count > 0){
				l_vol = 0.0f;
			}

			if ( l_vol > 0.76f ) { l_vol = 0.76f; }

			script_game.h_car_race[ctrl_id].engine_info.rpm_sound_vol = l_vol;
			
			
			script_game_se.Volume( script_game.h_car_race[ctrl_id].engine_info.rpm_sound_vol );

			//アイドリング時ボリューム下げ
			if( script_game.h_car_race[ctrl_id].engine_info.rpm_sound_vol < 0.1f ){
				script_AudioSeMuffler.Volume( 0.16f );
			}
			else {
				script_AudioSeMuffler.Volume( 0.41f );
			}
		}
		else {
		}
		//急カーブ、ドリフト、ブレーキ音
		float l_drift, l_curve;

		l_drift = script_game.h_car_race[ctrl_id].shassi_info.drift_rate * 8.0f;
		l_curve	= script_game.h_car_race[ctrl_id].shassi_info.drift_rate * 1.1f;

		//タイヤ滑り
		l_drift = l_drift + (script_game.h_car_race[ctrl_id].tiya_info.slip_rate * 1.4f );

		//慣性ドリフト
		if ( script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[0] < 0.0f ) {
			script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[0] = 0.0f;
		}
		l_curve	= l_curve + (script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[0] * 0.8f );
		l_drift = l_drift + (script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[0] * 1.2f );

		// l_drift is clamped to 0..1, while l_curve is only capped at 0.78. So the skid pitch
		// value peaks at 0.78 × 11200 − 4200 = 4536, and the source pitch at 0.1 + 0.78 × 1.4 =
		// 1.192.
		if ( l_drift > 1.0f ) { l_drift = 1.0f; }
		if ( l_drift < 0.0f ) { l_drift = 0.0f; }
		if ( l_curve > 0.78f ) { l_curve = 0.78f; }


		//スキルの軋み音特殊処理
		if( script_replay_record.H_Replay_Record_Mode_Get() != 1 ){
			script_game.h_car_race[ctrl_id].engine_info.sound_skil_pitch  = l_curve * 11200.0f - 4200.0f;
			// The skid volume is only stored on the car; this method sends no volume to
			// script_AudioSeSkil.
			script_game.h_car_race[ctrl_id].engine_info.sound_skil_volume = l_drift * 0.826f ;

			script_AudioSeSkil.Pitch( 0.1f + (l_curve * 1.4f));
		}

		//ブレーキＳＥ
		float l_kmh = script_hd_ez_car_engine.EzCarEngineKmGet( ctrl_id );
		float l_kmhsp;
		if(l_kmh > 0.0f){
			// Speed is divided by 70, so while braking above 0.2 the volume reaches its 0.58 cap
			// at about 40.6 km/h. Zero or negative speed gives 0.
			l_kmhsp = l_kmh / (70.0f) ;
		}
		else {
			l_kmhsp = 0.0f;
		}

		if(script_game.h_car_race[ctrl_id].engine_info.io_brake_usually_rate > 0.2f){

			float brake_volume = l_kmhsp;

			if( brake_volume > 0.58f) brake_volume = 0.58f;

			script_AudioSeBrake.Volume( brake_volume );
		}
		else{
			script_AudioSeBrake.Volume(0);
		}
	}
}
