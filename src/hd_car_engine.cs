/*
 * Models each car's engine for a race. It copies an engine table entry into the car's race state,
 * keeps the current gear, drives the rpm needle values for display and sound, and changes the
 * car's speed_length for accelerating, reversing, braking, clutch and engine braking. All state
 * lives in script_game.h_car_race[ctrl_id], apart from one red-zone index held on the component
 * itself. H_Car_Engine_Info_Set must run first for a car. The input methods then set
 * engine_info.mode, and H_Car_Engine_Rpm_Calc reads that mode and refreshes speed_km_gear_rate and
 * torque_curve_id, which the next accelerate call uses.
 */
using UnityEngine;

public class hd_car_engine : MonoBehaviour {
	//----------------------------------------
	// Dec.
	//--------------------
	private GameModeGame script_game;
	/// <summary>
	/// These helpers, like the game script above, are looked up once in Awake; script_math supplies
	/// the speed/length conversions and the value tracing used throughout.
	/// </summary>
	private Math script_math;
	private hd_ez_car_higher_info script_ez_car_higher_info;
	private hd_table script_table;
	private hd_ez_car_engine script_hd_ez_car_engine;
	//--------------------

	private const float H_CAR_ENGINE_RPM_ADD_ACCEL = (0.05f);
	/// <summary>
	/// Steps for rpm_needle per unit of base_time: the ACCEL step is added while mode is 1 and the
	/// BRAKE step is subtracted while mode is 2.
	/// </summary>
	private const float H_CAR_ENGINE_RPM_ADD_BRAKE = (0.04f);
	// The red-zone shake index runs on from call to call, through entries 0 to 5.
	private int red_zone_cur = 0;

	//----------------------------------------
	// Init.
	//-------------------
	private void Awake(){
		// An object named ScriptGame must exist, and the main camera must carry the other four
		// components, when Awake runs; a missing one leaves its field null and the first call that
		// uses it throws.
		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame>();
		script_math = Camera.mainCamera.GetComponent<Math>();
		script_ez_car_higher_info = Camera.mainCamera.GetComponent<hd_ez_car_higher_info>();
		script_table = Camera.mainCamera.GetComponent<hd_table>();
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
	}
	
	//----------------------------------------
	// Public.
	//
	// H_Car_Engine_Info_Set()
	//
	// Sets up the engine info of a car from the engine table.
	//-------------------
	public void H_Car_Engine_Info_Set( int ctrl_id , int engine_id ){
		// The table's gear acceleration and top-speed rates go through the higher-info script
		// before tmp_speed_scale is computed below from the car's control_info rates.
		script_ez_car_higher_info.EzCarHigherInfoTotalGearAccelerationRateSet( ctrl_id , script_table.h_car_engine_tbl[engine_id].total_gear_acceleration_rate );
		
		script_ez_car_higher_info.EzCarHigherInfoTotalSpeedMaxRateSet( ctrl_id , script_table.h_car_engine_tbl[engine_id].total_speed_max_rate );

		// Scale applied to every speed in the table, e.g. atmt_scale 1.2 and total_speed_max_rate
		// 0.9 give 1.08, so a gear top speed of 100 becomes 108.
		float tmp_speed_scale = ( script_game.h_car_race[ ctrl_id ].engine_info.atmt_scale * script_game.h_car_race[ ctrl_id ].control_info.total_speed_max_rate );

		Debug.Log ("▲script_game.h_car_race[ ctrl_id ].engine_info.atmt_scale = " + script_game.h_car_race[ ctrl_id ].engine_info.atmt_scale );
		Debug.Log ("▲script_game.h_car_race[ ctrl_id ].control_info.total_speed_max_rate = " + script_game.h_car_race[ ctrl_id ].control_info.total_speed_max_rate );
		Debug.Log ("▲tmp_speed_scale = " + tmp_speed_scale );

		script_game.h_car_race[ ctrl_id ].engine_info.gear_max = script_table.h_car_engine_tbl[engine_id].gear_max;
		
		// Fills all H_CAR_ENGINE_GEAR.MAX slots, not just gear_max, so unused gears still hold
		// scaled table values.
		for(int i = 0 ; i < (int)GameModeGame.H_CAR_ENGINE_GEAR.MAX ; ++i ){
			// Gear acceleration also takes the gear acceleration rate, while the gear top speed
			// below takes only the speed scale.
			script_game.h_car_race[ ctrl_id ].engine_info.gear_tbl[i]		 = script_table.h_car_engine_tbl[engine_id].gear_tbl[i] * tmp_speed_scale * script_game.h_car_race[ ctrl_id ].control_info.total_gear_acceleration_rate;
			script_game.h_car_race[ ctrl_id ].engine_info.gear_max_speed_tbl[i]		 = script_table.h_car_engine_tbl[engine_id].max_speed_tbl[i] * tmp_speed_scale;
		}

		// Copies the torque curve unchanged; torque_curve_id later indexes it and is clamped to
		// the same H_TORQUE_CURB_RESO range.
		for(int i = 0 ; i < hd_ez_car_engine.H_TORQUE_CURB_RESO ; ++i ){
			script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_tbl[i] = script_table.h_car_engine_tbl[ engine_id ].torque_curve_tbl[i];
		}

		script_ez_car_higher_info.EzCarHigherInfoDriftAngleSet( ctrl_id , script_table.h_car_engine_tbl[ engine_id ].drift_angle );
		script_ez_car_higher_info.EzCarHigherInfoHandleRateSet( ctrl_id , script_table.h_car_engine_tbl[ engine_id ].handle_rate );
		
		// The lines from here reset the car's per-race state, so nothing carries over from a
		// previous engine on the same ctrl_id.
		script_game.h_car_race[ ctrl_id ].control_info.camera_rate = 0.0f;
		
		script_ez_car_higher_info.EzCarHigherInfoDriftReturnRateSet(ctrl_id,script_table.h_car_engine_tbl[ engine_id ].drift_return_rate);
		script_ez_car_higher_info.EzCarHigherInfoDriftReverberationRateSet(ctrl_id,script_table.h_car_engine_tbl[ engine_id ].drift_reverberation_rate);
		
		script_game.h_car_race[ ctrl_id ].control_info.speed_km_max = 
			script_table.h_car_engine_tbl[ engine_id ].speed_km_max * tmp_speed_scale;
		
		script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id = 0;
		
		script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate = 0.0f;
		
		script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 0.0f;

		// First gear's scaled acceleration becomes the gain that H_Car_Engine_Accel and
		// H_Car_Engine_Back_Accel apply when moving speed_length.
		script_game.h_car_race[ ctrl_id ].control_info.speed_arrival_time_rate 
			= script_game.h_car_race[ ctrl_id ].engine_info.gear_tbl[ 0 ];
	}

	//--------------------
	// Set the gear
	//--------------------
	public void H_Car_Engine_Gear_Set( int ctrl_id , int gear ){
		// Clamp the gear
		if( gear  < 0 ){
			// Keeps the gear within 0 to gear_max - 1, e.g. with gear_max 5 a request for 7
			// becomes 4 and a request for -2 becomes 0.
			gear = 0;
		}
		if( gear > script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1 ){
			gear = script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1;
		}
		
		//---
		script_game.h_car_race[ ctrl_id ].control_info.gear_now = gear;
	}

	//--------------------
	// Get the gear
	//--------------------
	public int H_Car_Engine_Gear_Get( int ctrl_id ){
		return script_game.h_car_race[ ctrl_id ].control_info.gear_now;
	}
	
	
	//--------------------
	// Gear up
	//--------------------
	public void H_Car_Engine_Gear_Up( int ctrl_id ){
		// Increments first, then pulls back to gear_max - 1, so a call in top gear leaves the gear
		// where it was.
		++script_game.h_car_race[ ctrl_id ].control_info.gear_now;
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_now > script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1 ){
			script_game.h_car_race[ ctrl_id ].control_info.gear_now  = 
				script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1;
		}
	}
	
	//--------------------
	// Gear down
	//--------------------
	public void H_Car_Engine_Gear_Down( int ctrl_id ){
		--script_game.h_car_race[ ctrl_id ].control_info.gear_now;
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_now < 0 ){
			script_game.h_car_race[ ctrl_id ].control_info.gear_now = 0;
		}
	}
	
	//--------------------
	// Calculate the rpm from the current speed
	//--------------------
	public void H_Car_Engine_Rpm_Calc( int ctrl_id ){
		// One update of the rpm values per call: rpm_needle moves by mode and is kept near the
		// speed-derived gear rate, then the smoothed answer (display) and sound values trace
		// toward their targets.
		float tmp_base_time = script_game.h_car_race[ ctrl_id ].shassi_info.base_time;
		// In neutral the mode step and the speed window are both skipped, and only the 0 to 1
		// clamp below applies.
		if(!script_game.h_car_race[ ctrl_id ].engine_info.gear_neutral_flg){
			if( script_game.h_car_race[ ctrl_id ].engine_info.mode == 0 ){
				// Mode 0, which the clutch sets, lets the needle decay by 2% of its value each
				// call, e.g. 0.5 falls to 0.49.
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle -= ( 
					script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle / 50.0f );
			}else if( script_game.h_car_race[ ctrl_id ].engine_info.mode == 1 ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle += 
					H_CAR_ENGINE_RPM_ADD_ACCEL * tmp_base_time;
			}else if( script_game.h_car_race[ ctrl_id ].engine_info.mode == 2 ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle -= 
					H_CAR_ENGINE_RPM_ADD_BRAKE * tmp_base_time;
			}
			
			// Holds the needle within a band of width 0.31 under speed_km_gear_rate; with a rate
			// of 0.8 the needle stays between 0.49 and 0.8. That rate comes from the previous
			// call, since it is refreshed only at the end of this method.
			float tmp_gear_neutral_rate = 0.31f;
			if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle > 
			   script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 
					script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate;
			}else if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle < 
			         script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate - tmp_gear_neutral_rate ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 
					script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate - tmp_gear_neutral_rate;
			}
		}

		// Applies in neutral too, so the needle never leaves 0 to 1 whatever mode did to it.
		if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle < 0.0f ){
			script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 0.0f;
		}else if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle > 1.0f ){
			script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 1.0f;
		}
		
		// Shake offsets added one per call while in the red zone; red_zone_cur cycles through
		// entries 0 to 5, alternating up and down.
		float[] tmp_red_zone_add = new float[ 8 ];
		tmp_red_zone_add[ 0 ] = 0.09f;
		tmp_red_zone_add[ 1 ] = -0.09f;
		tmp_red_zone_add[ 2 ] = 0.18f;
		tmp_red_zone_add[ 3 ] = -0.18f;
		tmp_red_zone_add[ 4 ] = 0.06f;
		tmp_red_zone_add[ 5 ] = -0.06f;
		tmp_red_zone_add[ 6 ] = 0.0f;
		tmp_red_zone_add[ 7 ] = 0.0f;
		
		// Target for the displayed needle is the needle raised by 6% and capped at 1, e.g. 0.9
		// gives 0.954 and 0.96 gives 1.0.
		float tmp_rpm_needle_answer = script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle * 1.06f;
		if( tmp_rpm_needle_answer > 1.0f ){
			tmp_rpm_needle_answer = 1.0f;
		}
		
		// The sound target is taken before the jump override, so only the display target jumps to
		// 1.045 while accelerating in the air.
		float tmp_rpm_needle_sound = tmp_rpm_needle_answer;
		if( script_game.h_car_race[ ctrl_id ].engine_info.mode == 1 && script_game.h_car_race[ ctrl_id ].tiya_info.jump_flg_se ){
			tmp_rpm_needle_answer = 1.045f;
		}
		//---
		script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer_red_zone_flg = false;
		// The red-zone test uses the smoothed answer from the previous call, needs the accelerator
		// above 0.2, and is never met in top gear.
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_now < script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1 
		   && script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate > 0.2f 
		   && script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer > script_hd_ez_car_engine.H_RPM_RED_ZONE_RATE
		   ){
			script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer_red_zone_flg = true;
			// red_zone_cur is one field for the whole component, so every ctrl_id that enters the
			// red zone advances the same index.
			tmp_rpm_needle_answer += tmp_red_zone_add[ red_zone_cur ];
			red_zone_cur++;
			if( red_zone_cur > 5 ){
				red_zone_cur = 0;
			}
		}
		
		//---
		float tmp_rpm_needle_answer_resist = 0.0f;
		float tmp_rpm_needle_sound_resist = 0.0f;
		// Resist values passed, times base_time, as the last argument of the trace call; first
		// gear uses 0.124 for both, higher gears 0.5 for the display and 250 for the sound.
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_now == 0 ){
			tmp_rpm_needle_answer_resist = 0.124f;
			tmp_rpm_needle_sound_resist = 0.124f;
		}else{
			tmp_rpm_needle_answer_resist = 0.5f;
			tmp_rpm_needle_sound_resist = 250.0f;
		}
		
		// The red zone and the jump override the gear choice; the jump changes only the display
		// value.
		if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer_red_zone_flg ){
			tmp_rpm_needle_answer_resist = 0.124f;
			tmp_rpm_needle_sound_resist = 0.124f;
		}
		if( script_game.h_car_race[ ctrl_id ].tiya_info.jump_flg_se ){
			tmp_rpm_needle_answer_resist = 0.124f;
		}
		
		// Each stored value is traced from its previous value toward its target, so both keep
		// state across calls.
		script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer = script_math.CalcTraceIdast1dCalc(
			script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_answer , 
			tmp_rpm_needle_answer , 
			tmp_rpm_needle_answer_resist * script_game.h_car_race[ ctrl_id ].shassi_info.base_time );
		
		script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_sound = script_math.CalcTraceIdast1dCalc(
			script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle_sound , 
			tmp_rpm_needle_sound , 
			tmp_rpm_needle_sound_resist * script_game.h_car_race[ ctrl_id ].shassi_info.base_time );
		
		// Refreshes speed_km_gear_rate and torque_curve_id for the next Rpm_Calc and accelerate
		// calls; the returned index is not used here.
		int tmp_gear_cur = H_Car_Engine_Gear_Get( ctrl_id );
		H_Car_Engine_T_Tbl_Cur_Calc(ctrl_id,tmp_gear_cur);
	}
	
	//--------------------
	// Get the current table index from the current movement amount
	//--------------------
	private int H_Car_Engine_T_Tbl_Cur_Calc( int ctrl_id , int gear_now ){
		// Converts the car's absolute speed_length_answer, scaled by 0.1 like the speed lengths
		// built by the accelerate methods, back to a speed at H_FRAME_RATE.
		float tmp_length_now_theory_gear_max = 
			script_math.CalcLength_2_SpeedGet(
				Mathf.Abs( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length_answer ) * 0.1f , 
				1.0f , 
				(int)script_hd_ez_car_engine.H_FRAME_RATE );
		
		//---
		script_game.h_car_race[ ctrl_id ].control_info.speed_now_theory_km_max 
			= script_game.h_car_race[ ctrl_id ].engine_info.gear_max_speed_tbl[ gear_now ];
		
		//---
		script_game.h_car_race[ ctrl_id ].shassi_info.speed_km_gear_rate = 
			script_math.CalcReducedScaleChangeNoLimit(
				script_game.h_car_race[ ctrl_id ].control_info.speed_now_theory_km_max , 1.0f , tmp_length_now_theory_gear_max );
		
		//---
		script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id = 
			(int)script_math.CalcReducedScaleChangeNoLimit(
				script_game.h_car_race[ ctrl_id ].control_info.speed_now_theory_km_max ,
				hd_ez_car_engine.H_TORQUE_CURB_RESO ,tmp_length_now_theory_gear_max );
		
		// The clamp keeps torque_curve_id a valid index into torque_curve_tbl for
		// H_Car_Engine_Accel and H_Car_Engine_Back_Accel.
		if( script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id < 0 ){
			script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id = 0;
		}else if( script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id > hd_ez_car_engine.H_TORQUE_CURB_RESO - 1 ){
			script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id = hd_ez_car_engine.H_TORQUE_CURB_RESO - 1;
		}
		return script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id;
	}
	/// <summary>
	/// Gives the torque index a candidate gear would have at the current speed, writing nothing to
	/// the car; H_Car_Engine_Gear_Auto calls it once per gear.
	/// </summary>
	private int H_Car_Engine_T_Tbl_Cur_Calc_Automatic( int ctrl_id , int gear_now , int now ){
		int rtn = 0;
		float tmp_speed_now_theory_km_max = script_game.h_car_race[ ctrl_id ].engine_info.gear_max_speed_tbl[ gear_now ];
		// When the current gear is above 1, every other candidate gear has its top speed lowered
		// by 6 before mapping, so a candidate gear maps differently from the current one at the
		// same speed.
		if( now > 1 && gear_now != now ){
			tmp_speed_now_theory_km_max -= 6.0f;
		}
		
		
		//---
		float tmp_length_now_theory_gear_max = 
			script_math.CalcLength_2_SpeedGet(
				Mathf.Abs( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length_answer ) * 0.1f , 
				1.0f , 
				(int)script_hd_ez_car_engine.H_FRAME_RATE );
		
		//---
		rtn = (int)script_math.CalcReducedScaleChangeNoLimit(
			tmp_speed_now_theory_km_max ,
			hd_ez_car_engine.H_TORQUE_CURB_RESO , 
			tmp_length_now_theory_gear_max );
		
		//---
		if( rtn < 0 ){
			rtn = 0;
		}else if( rtn > hd_ez_car_engine.H_TORQUE_CURB_RESO - 1 ){
			rtn = hd_ez_car_engine.H_TORQUE_CURB_RESO - 1;
		}
		return rtn;
	}
	
	//--------------------
	// Calculate the gear from the current speed
	//--------------------
	public void H_Car_Engine_Gear_Auto( int ctrl_id ){
		// Sets the gear to the count of lower gears whose torque index at the current speed is
		// above H_TORQUE_CURB_RESO - 4.
		int tmp_count0;
		int tmp_gear_val;
		int tmp_gear_val_now = 0;
		// Checks gears 0 to gear_max - 2, so the count, and the gear, stays within 0 to gear_max -
		// 1; e.g. with gear_max 5, if gears 0 and 1 pass the test the car goes to gear 2.
		for(tmp_count0 = 0 ; tmp_count0 < script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1 ; ++tmp_count0 ){ 
			// The current gear is passed as now for every candidate, so the 6-unit offset applies
			// against that gear throughout one pass.
			tmp_gear_val = H_Car_Engine_T_Tbl_Cur_Calc_Automatic(ctrl_id,tmp_count0,script_game.h_car_race[ ctrl_id ].control_info.gear_now);
			
			if( tmp_gear_val > hd_ez_car_engine.H_TORQUE_CURB_RESO - 4 ){
				tmp_gear_val_now++;
			}
		}
		
		script_game.h_car_race[ ctrl_id ].control_info.gear_now = tmp_gear_val_now;
	}

	//--------------------
	// Get the gear for a speed in km/h
	//--------------------
	public int H_Car_Engine_Km_To_Gear_Get( int ctrl_id , float km ){
		// Same count as H_Car_Engine_Gear_Auto, but for a given speed, with no offset for the
		// current gear, and returned without changing the car.
		int tmp_count0;
		int tmp_gear_val;
		int tmp_gear_val_now = 0;
		for(tmp_count0 = 0 ; tmp_count0 < script_game.h_car_race[ ctrl_id ].engine_info.gear_max - 1 ; ++tmp_count0 ){ 
			tmp_gear_val = (int)script_math.CalcReducedScaleChangeNoLimit(
				script_game.h_car_race[ ctrl_id ].engine_info.gear_max_speed_tbl[ tmp_count0 ] ,
				hd_ez_car_engine.H_TORQUE_CURB_RESO , km );
			
			if(tmp_gear_val < 0){
				tmp_gear_val = 0;
			}else if( tmp_gear_val > hd_ez_car_engine.H_TORQUE_CURB_RESO - 1 ){
				tmp_gear_val = hd_ez_car_engine.H_TORQUE_CURB_RESO - 1;
			}
			
			if( tmp_gear_val > hd_ez_car_engine.H_TORQUE_CURB_RESO - 4 ){
				tmp_gear_val_now++;
			}
		}
		
		//---
		return tmp_gear_val_now;
	}
	
	//----------------------------------------
	// Acceleration
	//-------------------
	public void H_Car_Engine_Accel( int ctrl_id ){

		// torque_curve_id is the value left by the last H_Car_Engine_Rpm_Calc, or 0 right after
		// H_Car_Engine_Info_Set.
		float tmp_torque = script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_tbl[ script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id ];
		
		//---
		float tmp_now_speed_len = 
			script_math.CalcSpeed_2_LengthGet(
				script_game.h_car_race[ ctrl_id ].control_info.speed_now_theory_km_max , 
				1.0f , 
				(int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
		
		// Moves speed_length toward the current gear's top speed by a fraction of the gap; e.g.
		// target 10, current 4, gain 0.02, accelerator 1, torque 0.5 and FpsRate 1 give 4 + 6 ×
		// 0.01 = 4.06.
		script_game.h_car_race[ ctrl_id ].shassi_info.speed_length += 
			( tmp_now_speed_len - script_game.h_car_race[ ctrl_id ].shassi_info.speed_length )
				* 
				( script_game.h_car_race[ ctrl_id ].control_info.speed_arrival_time_rate * script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate ) * tmp_torque
					* script_game.FpsRateGet();
		
		// Mode 1 makes the next H_Car_Engine_Rpm_Calc raise the needle and allows the red zone and
		// jump effects.
		script_game.h_car_race[ ctrl_id ].engine_info.mode = 1;
	}
	//-------------------
	public void H_Car_Engine_Back_Accel( int ctrl_id ){
		float tmp_torque = script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_tbl[ script_game.h_car_race[ ctrl_id ].engine_info.torque_curve_id ];
		
		float tmp_now_speed_len = script_math.CalcSpeed_2_LengthGet( script_game.h_car_race[ ctrl_id ].control_info.speed_now_theory_km_max , 1.0f , (int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
		
		// Subtracts the same step that H_Car_Engine_Accel adds, so below the target speed_length
		// falls and goes negative for reversing.
		script_game.h_car_race[ ctrl_id ].shassi_info.speed_length -= 
			( tmp_now_speed_len - script_game.h_car_race[ ctrl_id ].shassi_info.speed_length ) * 
				( script_game.h_car_race[ ctrl_id ].control_info.speed_arrival_time_rate * script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate ) * tmp_torque
					* script_game.FpsRateGet();
		// Reverse speed is floored at -1.5 times FpsRate.
		if( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length < -1.5f * script_game.FpsRateGet() ){
			script_game.h_car_race[ ctrl_id ].shassi_info.speed_length = -1.5f * script_game.FpsRateGet();
		}
		
		script_game.h_car_race[ ctrl_id ].engine_info.mode = 1;
	}
	
	//----------------------------------------
	// Deceleration
	//--------------------
	public void H_Car_Engine_Brake( int ctrl_id , float bak_max_speed , float deceleration_speed ){
		// With jump_flame_count above 4 the brake does nothing, including leaving mode unchanged.
		if( script_game.h_car_race[ ctrl_id ].tiya_info.jump_flame_count > 4 ){
			//---
		}else{

			// bak_max_speed plays no part; only deceleration_speed, as a per-frame length, sets
			// the step.
			float tmp_deceleration_speed_len = script_math.CalcSpeed_2_LengthGet( deceleration_speed , 1.0f , (int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
			// Moves speed_length toward zero by one step from either side, then snaps to 0 when it
			// is within a step; e.g. with a step of 0.3, 1.0 becomes 0.7 and 0.2 becomes 0.
			if( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length < -( tmp_deceleration_speed_len * script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate ) * 
				script_game.FpsRateGet() ){
					script_game.h_car_race[ ctrl_id ].shassi_info.speed_length += 
						tmp_deceleration_speed_len * script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate 
							* script_game.FpsRateGet();
				}else if( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length > tmp_deceleration_speed_len * 
				         script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate * script_game.FpsRateGet() ){
					script_game.h_car_race[ ctrl_id ].shassi_info.speed_length -= 
						tmp_deceleration_speed_len * script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate 
							* script_game.FpsRateGet();
				}else{
					script_game.h_car_race[ ctrl_id ].shassi_info.speed_length = 0.0f;
				}
				
				// Mode 2 makes the next H_Car_Engine_Rpm_Calc lower the needle.
				script_game.h_car_race[ ctrl_id ].engine_info.mode = 2;
		}
	}
	
	//----------------------------------------
	// Clutch
	//--------------------
	public void H_Car_Engine_Clutch( int ctrl_id ){
		// Clutch drag is the same toward-zero step as the brake, but sized by base_time instead of
		// FpsRate and by a fixed game constant instead of the brake input.
		float tmp_len = script_math.CalcSpeed_2_LengthGet( script_game.H_CAR_ENGINE_CLUTCH_RESISTANCE_COEFFICIENT_KM , 1.0f , (int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
		
		if( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length < -tmp_len * script_game.h_car_race[ ctrl_id ].shassi_info.base_time ){
			script_game.h_car_race[ ctrl_id ].shassi_info.speed_length += tmp_len * script_game.h_car_race[ ctrl_id ].shassi_info.base_time;
		}else if( script_game.h_car_race[ ctrl_id ].shassi_info.speed_length > tmp_len * script_game.h_car_race[ ctrl_id ].shassi_info.base_time ){
			script_game.h_car_race[ ctrl_id ].shassi_info.speed_length -= tmp_len * script_game.h_car_race[ ctrl_id ].shassi_info.base_time;
		}else{
			script_game.h_car_race[ ctrl_id ].shassi_info.speed_length = 0.0f;
		}
		
		// Mode 0 lets the needle decay in the next H_Car_Engine_Rpm_Calc.
		script_game.h_car_race[ ctrl_id ].engine_info.mode = 0;
	}
	
	
	//----------------------------------------
	// Engine brake
	//--------------------
	public void H_Car_Engine_E_Brake( int ctrl_id ){
		// Engine braking subtracts a fixed step every call, with no snap to zero and no change of
		// mode.
		float tmp_len = script_math.CalcSpeed_2_LengthGet( script_game.H_CAR_ENGINE_E_BRAKE_RESISTANCE_COEFFICIENT_KM , 
		                                                  1.0f , (int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
		script_game.h_car_race[ ctrl_id ].shassi_info.speed_length -= tmp_len * script_game.h_car_race[ ctrl_id ].shassi_info.base_time;
	}
	
	//----------------------------------------
	// Local.
	//-------------------
	//--------------------
	// Gear shift warning
	//--------------------
	private int H_Car_Engine_Mt_Gear_Shift_Warning_Get( int ctrl_id ){
		if( script_game.h_car_race[ ctrl_id ].engine_info.mode == 1 ){
		}
		
		//---
		return 0;
	}
}
