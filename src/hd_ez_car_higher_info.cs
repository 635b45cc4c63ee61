/*
 * Setters that write per-car tuning rates into the control_info of a car in GameModeGame's
 * h_car_race, which Awake finds through the object named ScriptGame. Each method overwrites one
 * field for the car at ctrl_id and returns nothing. No value is clamped or checked, so whatever is
 * passed is what that car's control data will hold.
 */
using UnityEngine;

public class hd_ez_car_higher_info : MonoBehaviour {

	private GameModeGame					script_game;

	public hd_ez_car_higher_info(){
	}

	// Use this for initialization
	private void Awake () {

		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>(); 
	}
	
	//車両別設定(CTRL)
	//--車高
		//「総合ギヤ加速力」係数
		public void EzCarHigherInfoTotalGearAccelerationRateSet( int ctrl_id, float total_gear_acceleration_rate ){
			// ctrl_id is a raw index into h_car_race, here and in every setter below.
			script_game.h_car_race[ctrl_id].control_info.total_gear_acceleration_rate=total_gear_acceleration_rate;
		}
		//「総合スピード最大値」係数
		public void EzCarHigherInfoTotalSpeedMaxRateSet( int ctrl_id, float total_speed_max_rate ){
			script_game.h_car_race[ctrl_id].control_info.total_speed_max_rate=total_speed_max_rate;
		}
		//「ドリフト時車体回転最大値」係数
		public void EzCarHigherInfoDriftAngleSet( int ctrl_id, float drift_angle ){
			script_game.h_car_race[ctrl_id].control_info.drift_angle=drift_angle;
		}
		//「ハンドル切れ度」係数
		public void EzCarHigherInfoHandleRateSet( int ctrl_id, float handle_rate ){
			script_game.h_car_race[ctrl_id].control_info.handle_rate=handle_rate;
		}
		//「ドリフト時戻り度」係数
		public void EzCarHigherInfoDriftReturnRateSet( int ctrl_id, float drift_return_rate ){
			script_game.h_car_race[ctrl_id].control_info.drift_return_rate=drift_return_rate;
		}
		//「ドリフトコーナリング倍率」係数
		public void EzCarHigherInfoDriftReverberationRateSet( int ctrl_id, float drift_reverberation_rate ){
			script_game.h_car_race[ctrl_id].control_info.drift_reverberation_rate=drift_reverberation_rate;
		}
}
