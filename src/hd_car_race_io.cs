/*
 * Turns one controller's input into car motion on each call. It limits and smooths the steer rate
 * and derives the chassis rotation step. It then drives the engine with accel, brake or clutch, or
 * moves only the rpm needle in neutral. Finally it applies manual shifts, takes the gear's speed
 * rate and records which way the gear changed. All per-car state is shared through the game
 * script's entries indexed by ctrl_id, and Awake must run first to resolve the scripts.
 */
using UnityEngine;

public class hd_car_race_io : MonoBehaviour
{
	//BaseScript
	private GameModeGame	script_game;
	private Math			script_math;
    private hd_ez_car_engine script_hd_ez_car_engine;
    private hd_car_engine   script_engine;

    //Variate
    private float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_SIDE;
    private readonly float H_IO_HANDLE_CONTROLLER_STEER_LIMIT = 0.93f;
	private readonly float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_LR = 0.64f;
	private readonly float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_CENTER = 0.34f;
	/// <summary>
	/// Compared with the shared shift input; any other value leaves the gear alone.
	/// </summary>
	private readonly int GI_SHIFT_UP = 1;
	private readonly int GI_SHIFT_DOWN = -1;

    /// <summary>
    /// These tuning values feed both curve-rate calls, and the weight feeds the steer smoothing.
    /// </summary>
    private float h_io_handle_controller_steer_limit = 0.68f;
	private float h_io_handle_controller_steer_rate_change_side = 0.555f;
	private float h_io_handle_controller_steer_rate_change_lr = 0.8064f;
	private float h_io_handle_controller_steer_rate_change_center = 1.0f;
	private float h_io_handle_controller_steer_weight_rate = 14.433599f;
    private float g_org;
    /// <summary>
    /// Refreshed on every call as the fixed steer limit scaled by its curve rate.
    /// </summary>
    private float max_st;

	public enum H_EL {
		MAX = 10
	};

	// Use this for initialization
	void Awake () {
		// If no object named "ScriptGame" exists, Find returns null and GetComponent throws.
		script_game = GameObject.Find( "ScriptGame" ).GetComponent<GameModeGame>();
		script_math = Camera.mainCamera.GetComponent<Math>();
        script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
        script_engine = Camera.mainCamera.GetComponent<hd_car_engine>();
    }

	public void H_Car_Race_Io (int ctrl_id) {
		//IO入力の制御したい値の制限
		if( script_game.h_car_race[ ctrl_id ].engine_info.compel_brake_flg ){
			script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate = 0.0f;
			script_game.gameIO.input.brake = 1.0f;
			script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate = script_game.gameIO.input.brake;
		}

		// The curve rate is computed from the current steer rate and then multiplied back into it.
		float h_io_handle_controller_steer_limit_rate = this.script_math.CalcCurveRateChange(
																(int)H_EL.MAX
																,this.h_io_handle_controller_steer_limit
																,this.h_io_handle_controller_steer_rate_change_lr
																,this.h_io_handle_controller_steer_rate_change_center
																,this.h_io_handle_controller_steer_rate_change_side
                                                                , script_game.h_car_race[ctrl_id].engine_info.io_steer_rate );
		script_game.h_car_race[ ctrl_id ].engine_info.io_steer_rate = script_game.h_car_race[ctrl_id].engine_info.io_steer_rate * h_io_handle_controller_steer_limit_rate;

		//IO入力の制御したい値の補完
		h_io_handle_controller_steer_limit_rate = this.script_math.CalcCurveRateChange(
																(int)H_EL.MAX
																,this.h_io_handle_controller_steer_limit
																,this.h_io_handle_controller_steer_rate_change_lr
																,this.h_io_handle_controller_steer_rate_change_center
																,this.h_io_handle_controller_steer_rate_change_side
																,this.H_IO_HANDLE_CONTROLLER_STEER_LIMIT );
		this.max_st = H_IO_HANDLE_CONTROLLER_STEER_LIMIT * h_io_handle_controller_steer_limit_rate;

		// The interpolated value carries over between calls, and its result replaces the steer
		// rate, so everything below uses the smoothed steer.
		script_game.h_car_race[ ctrl_id ].engine_info.io_steer_analog_pad_interpolat = script_math.CalcTraceIdast1dCalc( script_game.h_car_race[ ctrl_id ].engine_info.io_steer_analog_pad_interpolat, script_game.h_car_race[ ctrl_id ].engine_info.io_steer_rate, this.h_io_handle_controller_steer_weight_rate );
		script_game.h_car_race[ ctrl_id ].engine_info.io_steer_rate = script_game.h_car_race[ ctrl_id ].engine_info.io_steer_analog_pad_interpolat;

		//Rotation更新
		script_game.h_car_race[ ctrl_id ].shassi_info.rot_step = script_game.h_car_race[ ctrl_id ].engine_info.io_steer_rate * 3.799952f;

		//Car速度更新
		if( script_game.h_car_race[ ctrl_id ].control_info.goal_flg ){		//ゴールテストコーディング
		}
		else if( script_hd_ez_car_engine.EzCarEngineGearNeutralGet( ctrl_id ) != true ){

			//コントローラ入力コンバート->H_Car_Engine_Accel/Brake/Clutch
			if( script_game.h_car_race[ ctrl_id ].engine_info.compel_brake_flg != true ){
				// Accel takes priority over brake, and brake over clutch; an input of exactly 0.2
				// counts as released.
				if( 0.2f < script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate ){
					script_engine.H_Car_Engine_Accel( ctrl_id );

					if( script_game.h_car_race[ ctrl_id ].shassi_info.drift_flg ){
						float rot = 0, rot_answer = 0;
						//Rotation
						script_math.CalcNearRotGet( script_game.h_car_race[ ctrl_id ].shassi_info.rot , script_game.h_car_race[ ctrl_id ].shassi_info.rot_answer , 0 , out rot ,out rot_answer );
								script_game.h_car_race[ ctrl_id ].shassi_info.rot = rot;
						script_game.h_car_race[ ctrl_id ].shassi_info.rot_answer = rot_answer;
					}
				}
				else if( 0.2f < script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate ){
					// Brake strength grows with the input: a rate of 0.5 gives -0.17 - 1.75 =
					// -1.92.
					script_engine.H_Car_Engine_Brake( ctrl_id
													,-0.17f - 3.5f * script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate
													,1.11672f );
				}
				else{
					script_engine.H_Car_Engine_Clutch( ctrl_id );
				}
			}
			else{
				// With the rate forced to 1.0 above, this gives -0.17 - 3.5 = -3.67, with a larger
				// final argument than normal braking.
				script_engine.H_Car_Engine_Brake( ctrl_id
												,-0.17f - 3.5f * script_game.h_car_race[ ctrl_id ].engine_info.io_brake_usually_rate
												,2.376f );
			}
		}
		else{
			// In neutral the needle rises by 0.09 times the accel rate per call, so full accel
			// takes it from 0 to 1 in about 12 calls. When released it falls 0.09 per call, and
			// both directions are clamped to 0..1.
			if( 0.2f < script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle += 0.005f * 18.0f * script_game.h_car_race[ ctrl_id ].engine_info.io_accel_rate;
			}
			else{
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle -= 0.005f * 18.0f;
			}

			if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle > 1.0f ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 1.0f;
			}
			else if( script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle < 0.0f ){
				script_game.h_car_race[ ctrl_id ].engine_info.rpm_needle = 0.0f;
			}
		}

		//ギヤ更新
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_change_type == 1 && script_game.h_car_race[ ctrl_id ].engine_info.gear_neutral_flg != true ){
			if( script_game.gameIO.input.shift == GI_SHIFT_UP ){
				script_engine.H_Car_Engine_Gear_Up( ctrl_id );
			}
			else if( script_game.gameIO.input.shift == GI_SHIFT_DOWN ){
				script_engine.H_Car_Engine_Gear_Down( ctrl_id );
			}
		}

		//ギヤによる速度の補正
		script_game.h_car_race[ ctrl_id ].control_info.speed_arrival_time_rate = script_game.h_car_race[ ctrl_id ].engine_info.gear_tbl[ script_engine.H_Car_Engine_Gear_Get( ctrl_id ) ];

		//Control Info gearの更新
		script_game.h_car_race[ ctrl_id ].control_info.gear_change_flg = 0;
		// The flag is -1 for a downshift, 1 for an upshift and 0 otherwise. Because gear_old is
		// then synced, a nonzero flag lasts for only one call.
		if( script_game.h_car_race[ ctrl_id ].control_info.gear_old != script_game.h_car_race[ ctrl_id ].control_info.gear_now ){
			if( script_game.h_car_race[ ctrl_id ].control_info.gear_old > script_game.h_car_race[ ctrl_id ].control_info.gear_now ){
				script_game.h_car_race[ ctrl_id ].control_info.gear_change_flg = -1;
			}
			else{
				script_game.h_car_race[ ctrl_id ].control_info.gear_change_flg = 1;
			}
			script_game.h_car_race[ ctrl_id ].control_info.gear_old = script_game.h_car_race[ ctrl_id ].control_info.gear_now;
		}
		script_game.h_car_race[ ctrl_id ].control_info.gear_disp = script_game.h_car_race[ ctrl_id ].control_info.gear_now;

	}
}
