/*
 * Holds tuning tables for car driving and body shape, and fills them together with race camera
 * settings stored on another component. Awake finds the engine and race camera components on the
 * main camera. CarEngineTblInit then gives every engine entry its arrays and writes values into
 * engine and formation entries 0 and 1 and camera table elements [0,0] to [1,1]. CarEngineTblInit
 * writes through the camera reference set in Awake, so it must be called after Awake. Other
 * scripts can read the public arrays by index.
 */
using UnityEngine;

class hd_table : MonoBehaviour
{
	// engine script.
	private hd_car_engine			script_engine;
	/// <summary>
	/// Stays null until Awake runs; CarEngineTblInit writes into this component's
	/// h_car_race_camera_tbl.
	/// </summary>
	private hd_car_race_camera		script_car_race_camera;
	
	/// <summary>
	/// Per-entry driving values. The three arrays are null in a new struct and exist only after
	/// CarEngineTblInit, so reading them before that call throws.
	/// </summary>
	public struct H_CAR_ENGINE_TBL{
		public	int		gear_max;
		public	float[]	gear_tbl;
		public	float[]	max_speed_tbl;
		public	float[]	torque_curve_tbl;
		public	float	drift_angle;
		public	float	handle_rate;
		public	float	drift_return_rate;
		public	float	drift_reverberation_rate;
		public	float	speed_km_max;
		public	float	total_gear_acceleration_rate;
		public 	float	total_speed_max_rate;
		public	float	steer_weight_rate;
	};
	
	/// <summary>
	/// Per-entry body size and wall-hit box values, all plain floats, so an entry that was never
	/// written reads as zeros.
	/// </summary>
	public struct H_CAR_FORMATION_TBL{
		public	float	tire_back;
		public	float	tire_front;
		public 	float	chassi_up_length;
		public 	float	minimum_turning_radius;
		public	float	steer_scale;
		public	float	shassi_width;
		public	float	shassi_wheelbase;
		// hit wall box.
		public 	float	shassi_hit_wall_box_w;
		public 	float	shassi_hit_wall_box_hf;
		public 	float	shassi_hit_wall_box_hb;
	};
	// car engine.
	public H_CAR_ENGINE_TBL[]				h_car_engine_tbl = new H_CAR_ENGINE_TBL[17];
	
	public H_CAR_FORMATION_TBL[]			h_car_formation_tbl = new H_CAR_FORMATION_TBL[17];
	
	/// <summary>
	/// GetComponent returns null when the main camera lacks the component; for the race camera,
	/// that makes CarEngineTblInit throw a NullReferenceException.
	/// </summary>
	void Awake()
	{
		// script acquisition.
		script_engine = Camera.mainCamera.GetComponent<hd_car_engine>();
		script_car_race_camera = Camera.mainCamera.GetComponent<hd_car_race_camera>();
	}
	
	/// <summary>
	/// A repeat call replaces every array with a new one and writes the same values again, so any
	/// array reference taken from an earlier call keeps pointing at the old array.
	/// </summary>
	public void	CarEngineTblInit()
	{
		// The loop allocates arrays for all 17 entries, but values are written only for entries 0
		// and 1. The others keep gear_max 0 and arrays filled with zeros.
		for(int i=0; i<17; i++)
		{
			// Writing through the indexer changes the stored struct in place, because array
			// elements are variables; a local copy of the element would take the change instead.
			// The writes below need gear MAX to be at least 5 and torque curve MAX at least 17.
			h_car_engine_tbl[i].gear_tbl = new float[(int)GameModeGame.H_CAR_ENGINE_GEAR.MAX];
			h_car_engine_tbl[i].max_speed_tbl = new float[(int)GameModeGame.H_CAR_ENGINE_GEAR.MAX];
			h_car_engine_tbl[i].torque_curve_tbl = new float[(int)GameModeGame.H_CAR_ENGINE_TORQUE_CURVE_TBL.MAX];
		}
		
		
		//------------------------------
		//	00_L_ARY85.
		//------------------------------
		h_car_engine_tbl[0].gear_max = 5;
		
		// Each value is scaled by 0.001, so 48 becomes 0.048 and the last gear gets 0.0036. The
		// values fall gear by gear while max_speed_tbl rises from 56 to 234.
		h_car_engine_tbl[0].gear_tbl[0] = 48f * 0.001f;
		h_car_engine_tbl[0].gear_tbl[1] = 15.5f * 0.001f;
		h_car_engine_tbl[0].gear_tbl[2] = 8.4f * 0.001f;
		h_car_engine_tbl[0].gear_tbl[3] = 5.8f * 0.001f;
		h_car_engine_tbl[0].gear_tbl[4] = 3.6f * 0.001f;
		
		
		h_car_engine_tbl[0].max_speed_tbl[0] = 56f;
		h_car_engine_tbl[0].max_speed_tbl[1] = 100f;
		h_car_engine_tbl[0].max_speed_tbl[2] = 146f;
		h_car_engine_tbl[0].max_speed_tbl[3] = 190f;
		h_car_engine_tbl[0].max_speed_tbl[4] = 234f;
		
		// Every point is divided by 29, so the flat peak of 28.8 at indices 10 to 12 gives about
		// 0.993 and the last point, 0.1, gives about 0.0034. The whole curve stays below 1.
		h_car_engine_tbl[0].torque_curve_tbl[0] = 12.5f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[1] = 13f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[2] = 14f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[3] = 15.2f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[4] = 17.3f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[5] = 19.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[6] = 22.4f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[7] = 24.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[8] = 26.6f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[9] = 27.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[10] = 28.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[11] = 28.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[12] = 28.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[13] = 27.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[14] = 24.8f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[15] = 16.9f/29f;
		h_car_engine_tbl[0].torque_curve_tbl[16] = 0.1f/29f;
		
		
		h_car_engine_tbl[0].drift_angle = 270f;
		h_car_engine_tbl[0].handle_rate = 1.32f;
		h_car_engine_tbl[0].drift_return_rate = 8.60997f;
		h_car_engine_tbl[0].drift_reverberation_rate = 0f;
		// 262 lies above 234, the highest max_speed_tbl value for this entry.
		h_car_engine_tbl[0].speed_km_max = 262f;
		h_car_engine_tbl[0].total_gear_acceleration_rate = 1f;
		h_car_engine_tbl[0].total_speed_max_rate = 1f;
	
		h_car_engine_tbl[0].steer_weight_rate = 0.2596f;
		
		
		
		
		//------------------------------
		//	JP_S14_270R.
		//------------------------------
		h_car_engine_tbl[1].gear_max = 5;
		
		h_car_engine_tbl[1].gear_tbl[0] = 48f * 0.001f;
		h_car_engine_tbl[1].gear_tbl[1] = 15.5f * 0.001f;
		h_car_engine_tbl[1].gear_tbl[2] = 8.4f * 0.001f;
		h_car_engine_tbl[1].gear_tbl[3] = 5.8f * 0.001f;
		h_car_engine_tbl[1].gear_tbl[4] = 3.6f * 0.001f;
		
		
		h_car_engine_tbl[1].max_speed_tbl[0] = 56f;
		h_car_engine_tbl[1].max_speed_tbl[1] = 100f;
		h_car_engine_tbl[1].max_speed_tbl[2] = 146f;
		h_car_engine_tbl[1].max_speed_tbl[3] = 190f;
		h_car_engine_tbl[1].max_speed_tbl[4] = 234f;
		
		
		h_car_engine_tbl[1].torque_curve_tbl[0] = 12.5f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[1] = 13f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[2] = 14f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[3] = 15.2f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[4] = 17.3f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[5] = 19.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[6] = 22.4f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[7] = 24.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[8] = 26.6f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[9] = 27.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[10] = 28.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[11] = 28.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[12] = 28.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[13] = 27.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[14] = 24.8f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[15] = 16.9f/29f;
		h_car_engine_tbl[1].torque_curve_tbl[16] = 0.1f/29f;
		
		
		h_car_engine_tbl[1].drift_angle = 270f;
		h_car_engine_tbl[1].handle_rate = 1.32f;

		h_car_engine_tbl[1].drift_return_rate = 8.60997f;
		h_car_engine_tbl[1].drift_reverberation_rate = 0f;
		h_car_engine_tbl[1].speed_km_max = 150f;
		h_car_engine_tbl[1].total_gear_acceleration_rate = 1f;

		h_car_engine_tbl[1].total_speed_max_rate = 1f;
		h_car_engine_tbl[1].steer_weight_rate = 0.2596f;
		
		
		// Both tire values are set to zero on one line.
		h_car_formation_tbl[0].tire_back = 0.0f; h_car_formation_tbl[0].tire_front = 0.0f;
		h_car_formation_tbl[0].chassi_up_length = 3.52f;
		h_car_formation_tbl[0].minimum_turning_radius = 45f;
		// 7.599904 / 2 gives 3.799952.
		h_car_formation_tbl[0].steer_scale = 7.599904f/2f;
		h_car_formation_tbl[0].shassi_width = 15.2f;
		h_car_formation_tbl[0].shassi_wheelbase = 28.66f;
		h_car_formation_tbl[0].shassi_hit_wall_box_w = 18f;
		h_car_formation_tbl[0].shassi_hit_wall_box_hf = 23.3f;
		h_car_formation_tbl[0].shassi_hit_wall_box_hb = 26.5f;
		
		
		h_car_formation_tbl[1].tire_back = 0.0f; h_car_formation_tbl[1].tire_front = 0.0f;
		h_car_formation_tbl[1].chassi_up_length = 3.52f;
		h_car_formation_tbl[1].minimum_turning_radius = 45f;
		h_car_formation_tbl[1].steer_scale = 7.599904f/2f;
		h_car_formation_tbl[1].shassi_width = 15.2f;
		// Formation entry 1 differs from entry 0 only in wheelbase, 18.66 against 28.66.
		h_car_formation_tbl[1].shassi_wheelbase = 18.66f;
		h_car_formation_tbl[1].shassi_hit_wall_box_w = 18f;
		h_car_formation_tbl[1].shassi_hit_wall_box_hf = 23.3f;
		h_car_formation_tbl[1].shassi_hit_wall_box_hb = 26.5f;
		
		
		// The camera table is two-dimensional. Both first indices 0 and 1 get values here, each
		// with second index 0 and 1.
		script_car_race_camera.h_car_race_camera_tbl[0,0].p_add_side = -2.5f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].p_add_front = 4.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].p_hight = 7.27f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].v_hight = 20.2f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].length = 28.9f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].fov = 60f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].rot_interpolat_rate  = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].rearview_mirror_p_add_side = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].rearview_mirror_p_add_front = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].rearview_mirror_p_add_hight = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_spring_length = -2.36f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_spring_equ_rate = 33.49f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_attenuation_rate = 0.953f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_tension_rate = 0.087f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_limit_max = 4.85f;
		script_car_race_camera.h_car_race_camera_tbl[0,0].suspension_limit_min = 2.5f;

		// Only these four fields of [0,1] are written here; the other fields of that element are
		// left as they were.
		script_car_race_camera.h_car_race_camera_tbl[0,1].p_hight = 2.0f;
		script_car_race_camera.h_car_race_camera_tbl[0,1].v_hight = 10.2f;
		script_car_race_camera.h_car_race_camera_tbl[0,1].length = 25.9f;
		script_car_race_camera.h_car_race_camera_tbl[0,1].fov = 60f;


		// [1,0] repeats [0,0] value for value.
		script_car_race_camera.h_car_race_camera_tbl[1,0].p_add_side = -2.5f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].p_add_front = 4.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].p_hight = 7.27f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].v_hight = 20.2f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].length = 28.9f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].fov = 60f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].rot_interpolat_rate  = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].rearview_mirror_p_add_side = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].rearview_mirror_p_add_front = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].rearview_mirror_p_add_hight = 0.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_spring_length = -2.36f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_spring_equ_rate = 33.49f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_attenuation_rate = 0.953f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_tension_rate = 0.087f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_limit_max = 4.85f;
		script_car_race_camera.h_car_race_camera_tbl[1,0].suspension_limit_min = 2.5f;

		// [1,1] differs from [0,1] in p_hight, 7.0 against 2.0, and v_hight, 17.5 against 10.2;
		// length and fov are the same.
		script_car_race_camera.h_car_race_camera_tbl[1,1].p_hight = 7.0f;
		script_car_race_camera.h_car_race_camera_tbl[1,1].v_hight = 17.5f;
		script_car_race_camera.h_car_race_camera_tbl[1,1].length = 25.9f;
		script_car_race_camera.h_car_race_camera_tbl[1,1].fov = 60f;	

	}
}
