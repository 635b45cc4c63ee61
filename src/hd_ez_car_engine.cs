/*
 * Runs the per-frame car simulation for up to 32 cars, each an entry in the shared
 * script_game.h_car_race array, using helper components that Awake fetches from the main camera.
 * EzCarEngineMove1 handles input, slope inertia and final speed, EzCarEngineMove2 handles road
 * hits, movement, suspension, slip angle and cameras, and EzCarEngineMove3 handles backups and
 * one-frame flags. Each pass loops over every car whose disp_flg is set, and cars with disp_flg
 * false are skipped entirely. Move1 reads the slip_angle_rate that Move2 writes, so it uses the
 * value from the previous Move2 call. The remaining public methods only write or read fields of
 * one car entry, or forward to a helper, and are meant to be called between the passes.
 */
using UnityEngine;

public class hd_ez_car_engine : MonoBehaviour {
	/////////////////組み込み用パブリック/////////////////
	public  enum H_CAR_ENGINE_MODE{
		CLUTCH,
		ACCEL,
		BRAKE,
	};

	/// <summary>
	/// AT is 0 and MT is 1, the same integers that EzCarEngineMove1 compares gear_change_type
	/// against.
	/// </summary>
	public enum H_GEAR_CHANGE_TYPE{
		AT,
		MT,
	};
	
	/// <summary>
	/// CONNECT_CAR and MY_CAR are compared as ints in EzCarEngineInfoReflection_Test to choose the
	/// suspension and camera setup.
	/// </summary>
	public enum H_CAR_TYPE {
		MY_CAR,
		TERGET_CAR,
		COMMUNICATION_CAR,
		CONNECT_CAR,
	};
	
	public enum H_CAR_RACE_VIEW_CAMERA_MODE
	{
		SUBJECTIVITY,		//主観
		THIRD_PERSON_NEAR,	//視点　近
		THIRD_PERSON_FAR,	//視点　遠
	};
	
	public enum H_NO_HIT_OUTSKIRTS_TYPE
	{
		OLD_POS,		//一周前の位置に戻る
		FALL,			//落ちていく
	};
	
	/// <summary>
	/// MAX is the loop count for every pass over the cars, so script_game.h_car_race must hold at
	/// least 32 entries.
	/// </summary>
	public enum H_DIFFERENTIATION_INIT_START_LOOP
	{
		MAX = 32,
	}
	
	public enum H_HANDLE_LR_TYPE{
		RIGHT,
		LEFT,
	}
	public enum H_ACCIDENT_ID{
		NORMAL,
		WALL,
		RICE,
		FOOT,
		HOLE,
	};
	
	/////////プライベート変数////////
	private GameModeGame 			script_game;
	private Math 					script_math;
	private hd_car_race 			script_hd_car_race;
	private hd_car_race_way_hit 	script_way_hit;
	private hd_car_race_move 		script_move;
	private hd_car_engine 			script_engine;
	private hd_car_race_io 			script_car_race_io;
	private hd_car_race_suspension	script_suspension;
	private hd_car_race_camera      script_car_race_camera;
	private hd_car_race_tiya    	script_tiya;
	
	private HIDEcarRaceUtil 		script_carRaceUtil;
	private hd_replay_record        script_replay_record;
	
	//////////////////////////埋め込み用変数パブリック管理///////////////////////
	public float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_SIDE;
	public float H_CAR_ENGINE_GRAVITY = 0.23f;						//重力定数。単位はkm/h
	public float H_HIT_ACTION_KM = 50f;								//ハードな衝突が起こる速度上限。単位はkm/h
	public float H_ACCIDENT_WALL_ROT_LIMIT = 25f;					//壁とリジットボディで衝突したときの許容範囲角度。単位は度
	public float H_RPM_RED_ZONE_RATE = 0.88f;						//エンジン音の変化部分の倍率
	/// <summary>
	/// Compared against the absolute slope dot products in EzCarEngineMove1. Anything below it
	/// counts as level ground and zeroes that slope term.
	/// </summary>
	public float H_SLOPE_RESISTANCE_LIMIT = 0.0035f;				//斜面の抵抗を作用させる限界角度
	public float H_SLOPE_OF_CLIFF_FALSE_REFLECTION_INERTIA_MOVEMENT_RATE = 0.95f;//切り立った崖での慣性運動量偽装倍率
	public float H_MY_CAR_DRIFT_SIDE_SHAKE_RATE = 0.00579f;			//自車がドリフト時にサイドに揺れるスケール
	public float H_MY_CAR_DRIFT_SIDE_SHAKE_LIMIT = 0.15596f;		//自車がドリフト時にサイドに揺れるリミット
	public float H_TERGET_CAR_DRIFT_SIDE_SHAKE_RATE = 0.00579f;		//対象車がドリフト時にサイドに揺れるスケール
	public float H_TERGET_CAR_DRIFT_SIDE_SHAKE_LIMIT = 0.15596f;	//対象車がドリフト時にサイドに揺れるリミット
	public float H_MY_CAR_SUSPENSION_SHAKE_Y_RATE = 0.24f;			//自車のサスペンションがバウンドするスケール
	public float H_CAR_ENGINE_GRIP_RANGE = 0.113f;  //ドリフトに入る挙動時の調整値
	public float H_IO_HANDLE_CONTROLLER_STEER_LIMIT = 0.85f;				//ハンドルの最大
	public float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_LR = 0.8f;		//左右入力時の増減倍率
	public float H_IO_HANDLE_CONTROLLER_STEER_RATE_CHANGE_CENTER = 0.32f;	//左右入力でない場合の中央値に戻る方の倍率
	/// <summary>
	/// Mirrors the enum's MAX so that other code can size torque tables with a compile-time
	/// constant.
	/// </summary>
	public const int H_TORQUE_CURB_RESO = (int)GameModeGame.H_CAR_ENGINE_TORQUE_CURVE_TBL.MAX;	//トルクカーブの分解能
	/// <summary>
	/// Cast to int wherever it is used, so a fractional value such as 29.97 acts as 29.
	/// </summary>
	public float H_FRAME_RATE = 30f;	//フレームレート、キャラや環境によって変更するとよし
	// Use this for initialization
	void Awake(){
		//本体スクリプト読み込み
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		
		// Every helper component must be attached to the main camera. If one is missing,
		// GetComponent returns null and the first call through that field throws.
		script_math 		= Camera.mainCamera.GetComponent<Math>();
		script_hd_car_race 	= Camera.mainCamera.GetComponent<hd_car_race>();
		script_way_hit 		= Camera.mainCamera.GetComponent<hd_car_race_way_hit>();
		script_move 		= Camera.mainCamera.GetComponent<hd_car_race_move>();
		script_engine		= Camera.mainCamera.GetComponent<hd_car_engine>();
		script_car_race_io 	= Camera.mainCamera.GetComponent<hd_car_race_io>(); 
		script_suspension	= Camera.mainCamera.GetComponent<hd_car_race_suspension>(); 
		script_car_race_camera = Camera.mainCamera.GetComponent<hd_car_race_camera>();
		script_tiya  	 	= Camera.mainCamera.GetComponent<hd_car_race_tiya>();
		
		script_carRaceUtil = Camera.mainCamera.GetComponent<HIDEcarRaceUtil>();

		script_replay_record = Camera.mainCamera.GetComponent<hd_replay_record>();

	}

	/// <summary>
	/// The first loop finishes input and gear handling for all cars before the second loop moves
	/// any of them, so every car's motion this frame works from already updated input.
	/// </summary>
	public void EzCarEngineMove1() {
		
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			
			////主眼的処理
			if(script_game.h_car_race[i].disp_flg){
				
				// gear_change_type 0 gives atmt_scale 1 and 1 gives 1.05. Any other value leaves
				// the previous scale in place.
				if(script_game.h_car_race[i].control_info.gear_change_type == 0){
					script_game.h_car_race[i].engine_info.atmt_scale = 1f;
				}else if(script_game.h_car_race[i].control_info.gear_change_type == 1){
					script_game.h_car_race[i].engine_info.atmt_scale = 1.05f;
				}
				// Automatic gear selection runs only for type 0. Type 1 cars keep whatever gear
				// the input code sets.
				if(EzCarEngineAtMtGet(i) == 0){
					script_engine.H_Car_Engine_Gear_Auto(i);
				}
				

				script_car_race_io.H_Car_Race_Io(i);
			}
			
		}
		
		// Second pass: turn calculations, slope inertia, then the capped final speed, ending with
		// the move pretreatment that uses that speed.
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			
			if(script_game.h_car_race[i].disp_flg){
				
				////各カーレース車の主座標及び回転行列を計算する
				script_hd_car_race.H_Car_Race_Twist_Calc(i);
				
				////自車の旋回に関する計算
				script_hd_car_race.H_Car_Race_Minimum_Turning_Radius(i);
				
				////切り立った崖についたときの慣性運動量。下り坂は向かい風抵抗より強くする
				{
					float	terget_vector_v_dot;	////進行と対象の垂直性合計。１で垂直、ー１で並行
					float	countarpart_vector_v_dot;	////自前と対象の垂直性合計。１で垂直、ー１で並行
					Vector3 refrection_v;		////進行反射ベクトル
					Vector3	countarpart_refrection_v;	////相手の進行反射ベクトル
					float	terget_vector_v_length;		////進行合計
					bool	bool_calc;
					bool_calc = false;
					Vector3 model_v;
					// Takes column 3 of the body matrix (its translation) and columns 2 and 1 as
					// the up and right vectors handed to CalcSlopeSlideVector.
					model_v.x = script_game.h_car_race[i].body_info.m[0,3];
					model_v.y = script_game.h_car_race[i].body_info.m[1,3];
					model_v.z = script_game.h_car_race[i].body_info.m[2,3];
					Vector3 up_v;
					up_v.x = script_game.h_car_race[i].body_info.m[0,2];
					up_v.y = script_game.h_car_race[i].body_info.m[1,2];
					up_v.z = script_game.h_car_race[i].body_info.m[2,2];
					Vector3 right_v;
					right_v.x = script_game.h_car_race[i].body_info.m[0,1];
					right_v.y = script_game.h_car_race[i].body_info.m[1,1];
					right_v.z = script_game.h_car_race[i].body_info.m[2,1];
					script_math.CalcSlopeSlideVector(model_v,
													 up_v,
													 right_v,
													 1f,
													 out terget_vector_v_dot,
													 out countarpart_vector_v_dot,
													 out refrection_v,
													 out countarpart_refrection_v,
													 out terget_vector_v_length);
					
					
					// This is a dead zone. For example, a dot of 0.002 is below 0.0035, so the
					// forward push is cleared and slope_front_inertia is reset at once instead of
					// decaying slowly.
					if(Mathf.Abs(terget_vector_v_dot) < H_SLOPE_RESISTANCE_LIMIT){
						terget_vector_v_dot = 0;
						refrection_v.x = 0;
						refrection_v.y = 0;
						refrection_v.z = 0;
						
						script_game.h_car_race[i].shassi_info.slope_front_inertia = 0;
					}
					
					// Same dead zone for the sideways term, but no stored value is reset because
					// the side inertia is overwritten every frame anyway.
					if(Mathf.Abs(countarpart_vector_v_dot) < H_SLOPE_RESISTANCE_LIMIT){
						countarpart_vector_v_dot = 0;
						countarpart_refrection_v.x = 0;
						countarpart_refrection_v.y = 0;
						countarpart_refrection_v.z = 0;
					}
					
					// Side slope inertia is replaced each frame, whereas the front inertia below
					// accumulates across frames.
					script_game.h_car_race[i].shassi_info.slope_side_inertia.x = countarpart_refrection_v.x;
					script_game.h_car_race[i].shassi_info.slope_side_inertia.y = countarpart_refrection_v.y;
					script_game.h_car_race[i].shassi_info.slope_side_inertia.z = countarpart_refrection_v.z;
					
					
					// This is a leaky accumulator. With dot 0.1, resistance rate 0.5 and decline
					// 0.9: frame one gives (0+0.05)*0.9=0.045, frame two gives
					// (0.045+0.05)*0.9=0.0855. The value settles at 0.45, where x=(x+0.05)*0.9, as
					// long as the decline rate is below 1.
					script_game.h_car_race[i].shassi_info.slope_front_inertia += terget_vector_v_dot * script_game.h_car_race[i].shassi_info.slope_front_resistance_rate;
					script_game.h_car_race[i].shassi_info.slope_front_inertia *= script_game.h_car_race[i].shassi_info.slope_front_decline_rate;
					
					// Neutral clears the value after accumulation, so no slope push reaches the
					// speed while neutral is on.
					if(EzCarEngineGearNeutralGet(i) == true){
						script_game.h_car_race[i].shassi_info.slope_front_inertia = 0;
					}
					
					// Negative inertia is scaled by base+(1-base)*(1-accel*false_rate), where base
					// is 0.2, 0.4, 0.6 or 0.8 for gears 0 to 3. With full accel and a false rate
					// of 1, gear 0 keeps 20% and gear 3 keeps 80%. With no accel, every gear keeps
					// 100%. Gears outside 0 to 3 are not scaled.
					if(script_game.h_car_race[i].shassi_info.slope_front_inertia < 0){
						int	gear;
						gear = script_game.h_car_race[i].control_info.gear_now;
						if(gear == 0){
							script_game.h_car_race[i].shassi_info.slope_front_inertia *= 0.2f + 0.8f * ( 1f - script_game.h_car_race[i].engine_info.io_accel_rate * script_game.h_car_race[i].shassi_info.slope_front_accel_false_resistance_rate);
						}
						if(gear == 1){
							script_game.h_car_race[i].shassi_info.slope_front_inertia *= 0.4f + 0.6f * ( 1f - script_game.h_car_race[i].engine_info.io_accel_rate * script_game.h_car_race[i].shassi_info.slope_front_accel_false_resistance_rate);
						}
						if(gear == 2){
							script_game.h_car_race[i].shassi_info.slope_front_inertia *= 0.6f + 0.4f * ( 1f - script_game.h_car_race[i].engine_info.io_accel_rate * script_game.h_car_race[i].shassi_info.slope_front_accel_false_resistance_rate);
						}
						if(gear == 3){
							script_game.h_car_race[i].shassi_info.slope_front_inertia *= 0.8f + 0.2f * ( 1f - script_game.h_car_race[i].engine_info.io_accel_rate * script_game.h_car_race[i].shassi_info.slope_front_accel_false_resistance_rate);
						}
					}
				}
				
				////シャッシの最高速に関する計算
				{
					// Slip reduces the base speed by up to 20% of slip_angle_rate. For example, a
					// rate of 0.5 gives speed_length*0.9.
					script_game.h_car_race[i].shassi_info.speed_length_answer = script_game.h_car_race[i].shassi_info.speed_length * ( 1f - script_game.h_car_race[i].shassi_info.slip_angle_rate * 0.2f); //ドリフト時パワー低下
					
					script_game.h_car_race[i].shassi_info.speed_length_answer += script_game.h_car_race[i].shassi_info.slope_front_inertia;	////斜面移動距離合計を足す
					
					// Values within ±0.03 snap to zero so that tiny slope residue cannot creep the
					// car.
					if((script_game.h_car_race[i].shassi_info.speed_length_answer > -0.03f)&&(script_game.h_car_race[i].shassi_info.speed_length_answer < 0.03f)){
						script_game.h_car_race[i].shassi_info.speed_length_answer = 0;
					}
					
					float	limit_length;
					// The cap is the per-frame length for speed_km_max-0.1 scaled by 0.1, matching
					// the 0.1 used when converting back below. Only the upper side is clamped;
					// negative values pass through.
					limit_length = script_math.CalcSpeed_2_LengthGet(script_game.h_car_race[i].control_info.speed_km_max - 0.1f,1,(int)H_FRAME_RATE)*0.1f;
					
					if(script_game.h_car_race[i].shassi_info.speed_length_answer > limit_length) script_game.h_car_race[i].shassi_info.speed_length_answer = limit_length;
					
					// Rubber band, nitro and start dash are added after the cap, so together they
					// can push speed_length_answer above limit_length. The two interpolated values
					// carry over from frame to frame.
					script_game.h_car_race[i].shassi_info.rubber_band_interpolat = script_math.CalcTraceIdast1dCalc(script_game.h_car_race[i].shassi_info.rubber_band_interpolat,script_game.h_car_race[i].shassi_info.speed_length_rubber_band,script_game.h_car_race[i].shassi_info.rubber_band_rate);
					script_game.h_car_race[i].shassi_info.nitro_boost_interpolat = script_math.CalcTraceIdast1dCalc(script_game.h_car_race[i].shassi_info.nitro_boost_interpolat,script_game.h_car_race[i].shassi_info.speed_length_nitro_boost,script_game.h_car_race[i].shassi_info.nitro_boost_rate);
					script_game.h_car_race[i].shassi_info.speed_length_answer += script_game.h_car_race[i].shassi_info.rubber_band_interpolat;
					script_game.h_car_race[i].shassi_info.speed_length_answer += script_game.h_car_race[i].shassi_info.nitro_boost_interpolat;
					script_game.h_car_race[i].shassi_info.speed_length_answer += script_game.h_car_race[i].engine_info.start_dash_rate*2.4f;
					
					//////最終ノーマルスピード
					script_game.h_car_race[i].shassi_info.speed_km_answer = script_math.CalcLength_2_SpeedGet(script_game.h_car_race[i].shassi_info.speed_length_answer * 0.1f,1,(int)H_FRAME_RATE);
					
					//////移動に関する計算は移動量の増減に合わせて情報を書き換えるから最後に書くように
					script_move.H_Car_Race_Move_Pretreatment(i,script_game.h_car_race[i]);
				}
				
			}
		}
		
		
		
		// Third pass: center_old is copied before H_Car_Race_Center recomputes center, so
		// EzCarEngineMoveDifferenceGet returns exactly this frame's change.
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			
			if(script_game.h_car_race[i].disp_flg){
				script_game.h_car_race[i].shassi_info.center_old = script_game.h_car_race[i].shassi_info.center;
				script_hd_car_race.H_Car_Race_Center(i);
			}

		}
		
		
	}
	
	public void EzCarEngineMove2() {
		
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			
			if(script_game.h_car_race[i].disp_flg){
				////ジャンプが続いたらドリフトを解除
				if(script_game.h_car_race[i].tiya_info.jump_flame_count > 4){
					script_game.h_car_race[i].shassi_info.drift_rate = 0;
				}
				
				////衝突情報の初期化
				script_game.h_car_race[i].hit_info.status_wall_hit_bit = 0;
				script_game.h_car_race[i].hit_info.push_back_flg = false;
				script_game.h_car_race[i].hit_info.push_back_front_flg = false;
				
				////道との当たり判定と移動
				script_way_hit.H_Car_Race_Way_Hit(i,script_game.h_car_race[i]);
				script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal(i);
				script_way_hit.H_Car_Race_Way_Base_Hit(i,script_game.h_car_race[i]);
				script_hd_car_race.H_Car_Race_Move(i,script_game.h_car_race[i]);
			}

		}
		
		// This loop starts only after every car has been moved, so suspension, tire, slip and
		// camera work see the final positions of all cars.
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			
			if(script_game.h_car_race[i].disp_flg){
				//サスペンションアニメーションとタイヤ回転。車の全てのパーツの動きの元になる計算正式版
				script_suspension.H_Car_Race_Suspension(i);
				
				////３次元でのハンドル切り
				script_tiya.H_Car_Race_Tiya(i);
				
				////滑り角を計算する
				{
					Vector3	handle_v;
					handle_v.x = script_game.h_car_race[i].shassi_info.pos_now.x;
					handle_v.y = script_game.h_car_race[i].shassi_info.pos_now.y + 3;
					handle_v.z = script_game.h_car_race[i].shassi_info.pos_now.z;
					
					script_game.h_car_race[i].shassi_info.handle_next_pos.y = script_game.h_car_race[i].shassi_info.pos_now.y + 3f; //角度誤差1.2度抑えのため
					script_game.h_car_race[i].shassi_info.slip_next_pos.y = script_game.h_car_race[i].shassi_info.pos_now.y + 3f;
					
					script_game.h_car_race[i].shassi_info.handle_next_pos.y = 0;
					script_game.h_car_race[i].shassi_info.slip_next_pos.y = 0;
					
					// All three points passed to CalcAngleVector have y at 0, so height
					// differences do not enter the slip angle.
					Vector3	slip_v;
					slip_v.x = script_game.h_car_race[i].shassi_info.pos_now.x;
					slip_v.y = 0;
					slip_v.z = script_game.h_car_race[i].shassi_info.pos_now.z;
					script_game.h_car_race[i].shassi_info.slip_angle = script_math.CalcAngleVector(script_game.h_car_race[i].shassi_info.handle_next_pos,slip_v,script_game.h_car_race[i].shassi_info.slip_next_pos);
					
					////滑り角を計算する
					script_game.h_car_race[i].shassi_info.slip_angle_rate = script_math.CalcReducedScaleChangeNoLimit(script_game.h_car_race[i].control_info.drift_angle,1,script_game.h_car_race[i].shassi_info.slip_angle);
					
					// The copy starts positive with sign 0. If the side test returns -1, it is
					// negated and the sign becomes 1, so a sign of 1 always goes with a negative
					// rate_sign_here.
					script_game.h_car_race[i].shassi_info.slip_angle_rate_sign_here = script_game.h_car_race[i].shassi_info.slip_angle_rate;
					script_game.h_car_race[i].shassi_info.slip_angle_sign = 0;
					//左右判別
					if (script_math.CalcLineWrongSideOut2d (script_game.h_car_race[i].shassi_info.handle_next_pos.x,
					                                       script_game.h_car_race[i].shassi_info.handle_next_pos.z,
					                                       slip_v.x,
					                                       slip_v.z,
					                                       script_game.h_car_race[i].shassi_info.slip_next_pos.x,
					                                       script_game.h_car_race[i].shassi_info.slip_next_pos.z)==-1) {
						script_game.h_car_race[i].shassi_info.slip_angle_rate_sign_here *= -1f;
						script_game.h_car_race[i].shassi_info.slip_angle_sign = 1;
					}
				}
				
				////エンジンの重さなどを計算しトルクメータと各ギアに移行した時の基準回転数、アクセルのかけ具合による最高速を計算
				script_engine.H_Car_Engine_Rpm_Calc(i);
				
				////移動後の計算
				script_hd_car_race.H_Car_Race_Inertia_Accumulation_Local_Slip_Power_Calc(i);	////ドリフトビルドアップを計算
				
				////カメラ処理をしなければいけない車だけ
				if(i < 4){
					//自分用カメラ計算
					script_car_race_camera.H_Car_Race_Camera_Calc(i);
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// End-of-frame pass. It must follow Move1 and Move2 because it clears the one-shot start and
	/// hard-brake flags that those passes can read.
	/// </summary>
	public void EzCarEngineMove3() {
		for(int i = 0;i < (int)H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
			////フラグ保存
			if(script_game.h_car_race[i].disp_flg){
				// The position backup is taken after this frame's movement, so it holds the
				// end-of-frame position.
				script_hd_car_race.H_Car_Race_Backup_Pos_Set(i);
				// Start and hard-brake flags set through EzCarEngineStartActionOn and
				// EzCarEngineBrakeHardActionOn therefore last until this call, and only for
				// visible cars.
				if(script_game.h_car_race[i].control_info.start_flg){
					script_game.h_car_race[i].control_info.start_flg = false;
				}
				if(script_game.h_car_race[i].control_info.brake_hard_flg){
					script_game.h_car_race[i].control_info.brake_hard_flg = false;
				}
			}
			
			////クラッシュ継続フレーム数の計測
			if(script_game.h_car_race[i].disp_flg){
				// The crash counter counts up while crash_flg stays set, stops at 1000, and
				// returns to 0 on the first frame without a crash. Hidden cars keep their count.
				if(script_game.h_car_race[i].crash_flg){
					if(script_game.h_car_race[i].crash_flame_count < 1000){
						script_game.h_car_race[i].crash_flame_count ++;
					}
				}else{
					script_game.h_car_race[i].crash_flame_count = 0;
				}
			}

		}
}
	
	////埋め込みシステムパブリック部////
	private void EzCarEngineCreate(short ctrl_id) {
	}
	
	/// <summary>
	/// Forwards the hard-hit speed to the road-hit component, one value for all cars.
	/// </summary>
	public void EzCarEngineWayWallHitActionKmSet(float km) {
		script_way_hit.H_Car_Race_Way_Wall_Hit_Action_Km_Set(km);
	}
	
	/// <summary>
	/// One radius goes into all four entries of tiya_rad. minimum_turning_radius must be set before
	/// EzCarEngineInfoReflection_Test, which uses it to compute the steering limits.
	/// </summary>
	public void EzCarEngineTireInfoSet(int ctrl_id,float rad,float tire_correction_front,float tire_correction_back,float minimum_turning_radius) {
		script_game.h_car_race[ctrl_id].control_info.tiya_rad[0] = rad;
		script_game.h_car_race[ctrl_id].control_info.tiya_rad[1] = rad;
		script_game.h_car_race[ctrl_id].control_info.tiya_rad[2] = rad;
		script_game.h_car_race[ctrl_id].control_info.tiya_rad[3] = rad;
		script_game.h_car_race[ctrl_id].tiya_info.tire_correction_front = tire_correction_front;
		script_game.h_car_race[ctrl_id].tiya_info.tire_correction_back = tire_correction_back;
		script_game.h_car_race[ctrl_id].control_info.minimum_turning_radius = minimum_turning_radius;
	}
	
	/// <summary>
	/// Builds four corner offsets centred on the car at y=0: index 0 is (-w/2,-h/2), 1 is
	/// (w/2,-h/2), 2 is (-w/2,h/2) and 3 is (w/2,h/2). For example, w=2 and h=3 give x values of ±1
	/// and z values of ±1.5.
	/// </summary>
	public void EzCarEngineChassiInfoSet(int ctrl_id,float w,float h,float body_w,float body_hf,float body_hb) {
		float	hw,hh;
		hw = w*0.5f;
		hh = h*0.5f;
		//車の登録
		script_game.h_car_race[ctrl_id].shassi_info.width = w;			//w 車の幅
		script_game.h_car_race[ctrl_id].shassi_info.wheelbase = h;		//h ホイールベース

		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0][0] = -hw;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0][1] = 0;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0][2] = -hh;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1][0] = hw;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1][1] = 0;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1][2] = -hh;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2][0] = -hw;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2][1] = 0;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2][2] = hh;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3][0] = hw;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3][1] = 0;
		script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3][2] = hh;

		script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_w = body_w;
		script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_hf = body_hf;
		script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_hb = body_hb;
		
	}
	

	/// <summary>
	/// Sets a car up for the race. EzCarEngineChassiInfoSet and EzCarEngineTireInfoSet must run
	/// first, because the non-connect branch computes the maximum steering angles from wheelbase,
	/// width and minimum_turning_radius.
	/// </summary>
	public void EzCarEngineInfoReflection_Test(int ctrl_id,
								 		 		float distance,
								         		float center_line_length,
								         		int car_type,
								         		float rot_correction_add,
								         		Vector3 pos) {
		
		////基本変数構造体初期化
		script_game.h_car_race[ctrl_id].shassi_info.ctrl_id = ctrl_id;
		
		////カメラと車の初期化
		script_car_race_camera.H_Car_Race_Camera_On(ctrl_id);
		// The init call comes before the suspension and inertia writes below, so those writes are
		// not overwritten by it.
		script_hd_car_race.H_Car_Race_Init(ctrl_id);
		
		////接続車はサスペンションを固定値にする
		if((car_type == (int)H_CAR_TYPE.CONNECT_CAR)){
			// Connect cars get fixed spring values and skip the suspension setup and steering
			// limit calculation.
			script_game.h_car_race[ctrl_id].body_info.suspension_spring_length = 1.41f;
			script_game.h_car_race[ctrl_id].body_info.suspension_spring_equ_rate = 1f;
		}else{
			////サスペンション設定
			script_suspension.H_Car_Race_Suspension_Set(ctrl_id);
			
			////車の現時状態から出る事の出来る最大切れ角を計算
			script_math.CalcTireMaxSliceAngle(0,script_game.h_car_race[ctrl_id].shassi_info.wheelbase,script_game.h_car_race[ctrl_id].shassi_info.width,script_game.h_car_race[ctrl_id].control_info.minimum_turning_radius,out script_game.h_car_race[ctrl_id].tiya_info.max_slice_angle_inside,out script_game.h_car_race[ctrl_id].tiya_info.max_slice_angle_outside); 

			script_game.h_car_race[ctrl_id].car_type = car_type;
		}
		
		////シャッシが慣性で動く
		script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_rate = 0;
		// Movement and rotation inertia start at zero, so the car carries no motion from a
		// previous use of this slot.
		script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.x = 0;
		script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.y = 0;
		script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.z = 0;
		
		////車の回転慣性ちゃ初期化
		script_game.h_car_race[ctrl_id].shassi_info.inertia_rot_rate = 0;
		script_game.h_car_race[ctrl_id].shassi_info.inertia_rot = 0;  //車の自転から出る値
		
		////道幅感覚位置計算
		float	now_distance = distance;
		
		
		//位置設定
		if (script_math.TBfloatEqual(pos.x,0) && script_math.TBfloatEqual(pos.y,0) && script_math.TBfloatEqual(pos.z,0)) {
		}else{
			// A position within TBfloatEqual of the origin on all three axes is ignored and the
			// car keeps the position left by the init. The exact origin therefore cannot be chosen
			// as a start point.
			script_hd_car_race.H_Car_Race_Pos_Set(ctrl_id,0,pos,rot_correction_add);
		}
		
		////自分のカメラは初期化
		if(car_type == (int)H_CAR_TYPE.MY_CAR){
			// Only MY_CAR gets the camera turned on again, its spring reset and the view switched
			// to this car.
			script_car_race_camera.H_Car_Race_Camera_On(ctrl_id);
			script_car_race_camera.H_Car_Race_Camera_Spring_Init();
			script_car_race_camera.H_Car_Race_Camera_Change(ctrl_id);
		}

		////車のタイプ合成
		script_game.h_car_race[ctrl_id].car_type = car_type;
		
	}
	
	/// <summary>
	/// The y component is dropped, so the shift is horizontal only. The rigid normal is then
	/// rebuilt before the chassis and car-to-car hit checks run on the new position.
	/// </summary>
	public void EzCarEngineAiTergetTransAddSet(int ctrl_id,Vector3	add_pos) {
		add_pos.y = 0;
		script_hd_car_race.H_Car_Race_Shassi_Pos_Add(ctrl_id,add_pos);
		script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal(ctrl_id);
		script_hd_car_race.H_Car_Race_Shassi_Hit(ctrl_id);	//シャッシ用に対象車全体を最接近～移動
		script_hd_car_race.H_Car_Race_Car_Hit(ctrl_id);		//車別最接近処理
	}
	
	public void  EzCarEngineShadowRegulationSet(int ctrl_id,float side,float front,float rear) {
		script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length = side;
		script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length = front;
		script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length = rear;
	}
	
	/// <summary>
	/// 0 makes EzCarEngineMove1 choose gears automatically with atmt_scale 1; 1 leaves gears manual
	/// with atmt_scale 1.05.
	/// </summary>
	public void EzCarEngineAtMtSet(int ctrl_id,int gear_change_type) {
		script_game.h_car_race[ctrl_id].control_info.gear_change_type = gear_change_type;
	}

	public void EzCarEngineConnectionModeSet(int ctrl_id,bool flg) {
		//////接続状態を保存
		script_game.h_car_race[ctrl_id].connection_flg = flg;
	}

	public void EzCarEngineConnectionBetweenLengthSet(int ctrl_id,float length) {
		//////接続距離を保存
		script_game.h_car_race[ctrl_id].shassi_info.connection_length = length;
	}
	
	/// <summary>
	/// Writes car 0 only; there is no ctrl_id parameter.
	/// </summary>
	public void EzCarEngineHandleTypeSet(int handle_lr_type) {
		script_game.h_car_race[0].control_info.handle_lr_type = handle_lr_type;
	}

	public void EzCarEngineInertiaMovementSet(int ctrl_id,Vector3 v) {
		//シャッシが慣性で動く
		script_hd_car_race.H_Car_Race_Inertia_Movement_Set(ctrl_id,v);
	}
	
	public void EzCarEngineInertiaRotSet(short ctrl_id,float rot,float rate) {
		script_hd_car_race.H_Car_Race_Inertia_Rot_Set(ctrl_id,rot,rate);
	}
	
	private void EzCarEngineGoalDriftStopRotSet(int ctrl_id,float rot) {
	}
	
	//外回りタイプ用
	public void EzCarEngineNoHitOutskirtsTypeSet(int ctrl_id,int type) {
		// Stored as a plain int, so any value is accepted without a range check.
		script_game.h_car_race[ctrl_id].hit_info.no_hit_outskirts_type = type;
	}
	
	
	////埋め込みシステムユーザ問い合わせへの返答
	public void EzCarEngineDistanceSet(int ctrl_id,float dist) {
		script_game.h_car_race[ctrl_id].way_info.distance = dist;
	}

	public void EzCarEngineGravitySet(int ctrl_id,float gravity) {
		script_game.h_car_race[ctrl_id].shassi_info.gravity = gravity;
	}

	/// <summary>
	/// Clearing disp_flg makes all three Move passes skip this car, which freezes every simulated
	/// field until EzCarEnginePauseOff.
	/// </summary>
	public void EzCarEnginePauseOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].disp_flg = false;
	}
	
	public void EzCarEnginePauseOff(int ctrl_id) {
		script_game.h_car_race[ctrl_id].disp_flg = true;
	}
	
	/// <summary>
	/// While set, EzCarEngineMove1 zeroes the car's front slope inertia every frame.
	/// </summary>
	public void EzCarEngineGearNeutralOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].engine_info.gear_neutral_flg = true;
	}
	public void EzCarEngineGearNeutralOff(short ctrl_id) {
		script_game.h_car_race[ctrl_id].engine_info.gear_neutral_flg = false;
	}
	
	public void EzCarEngineCompelBrakeOn(short ctrl_id) {
		script_game.h_car_race[ctrl_id].engine_info.compel_brake_flg = true;
	}
	public void EzCarEngineCompelBrakeOff(short ctrl_id) {
		script_game.h_car_race[ctrl_id].engine_info.compel_brake_flg = false;
	}
	
	public void EzCarEngineGoalActionOn(int ctrl_id,int type) {
		script_game.h_car_race[ctrl_id].control_info.goal_type = type;
	}
	/// <summary>
	/// This flag is cleared again in EzCarEngineMove3 of the same frame if the car is visible.
	/// </summary>
	public void EzCarEngineBrakeHardActionOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].control_info.brake_hard_flg = true;
	}
	public void EzCarEngineStartActionOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].control_info.start_flg = true;
	}
	
	public void EzCarEngineIoFlgOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].io_flg = true;
	}

	public void EzCarEngineIoFlgOff(int ctrl_id) {
		script_game.h_car_race[ctrl_id].io_flg = false;
	}
	
	public void EzCarEngineAiTergetSteeringFlgOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].shassi_info.terget_steering_calc_flg = true;
	}

	public void EzCarEngineAiTergetSteeringFlgOff(int ctrl_id) {
			script_game.h_car_race[ctrl_id].shassi_info.terget_steering_calc_flg = false;
	}

	public void EzCarEnginencarWallHitUseFrontFlgBoostOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].shassi_info.car_wall_hit_use_front_flg_boost = true;
	}

	public void EzCarEnginencarWallHitUseFrontFlgBoostOff(int ctrl_id) {
		script_game.h_car_race[ctrl_id].shassi_info.car_wall_hit_use_front_flg_boost = false;
	}
	
	public void EzCarEngineNotPossibleInclinationHitUseFlgOff(int ctrl_id) {
		script_game.h_car_race[ctrl_id].hit_info.not_possible_inclination_hit_use_flg = false;
	}
	public void EzCarEngineNotPossibleInclinationHitUseFlgOn(int ctrl_id) {
		script_game.h_car_race[ctrl_id].hit_info.not_possible_inclination_hit_use_flg = true;
	}
	////埋め込みシステムユーザ問い合わせに対する返答

	public bool EzCarEnginePauseGet(int ctrl_id) {
		// Returns disp_flg, so true means the car is running and false means it is paused.
		return script_game.h_car_race[ctrl_id].disp_flg;
	}
	
	public bool EzCarEngineGearNeutralGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].engine_info.gear_neutral_flg;
	}
	
	public void EzCarEngineBodyMatrixGet(int ctrl_id,out Matrix4x4 dst_m) {
		dst_m = script_game.h_car_race[ctrl_id].body_info.m;
	}
	
	public int EzCarEngineGearGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].control_info.gear_disp;
	}
	
	public float EzCarEngineKmGet(int ctrl_id) {
		// The absolute value is returned, so speed is reported as positive whichever way the car
		// moves.
		return Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.speed_km_answer);
	}
	
	public float EzCarEngineTorqueGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].engine_info.rpm_needle_answer;
	}
	public int EzCarEngineTorqueSound8191Get() {
		// Always reads car 0.
		return script_game.h_car_race[0].engine_info.rpm_sound_8191;
	}
	
	public bool EzCarEngineReverseWayFlgGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].shassi_info.reverse_way_flg;
	}
	
	public bool EzCarEngineReverseWallFlgGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].shassi_info.reverse_wall_flg;
	}
	
	public float EzCarEngineCenterLineLengthGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].way_info.center_line_length;
	}
	
	public int EzCarEngineCenterLineWhichSideGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].way_info.center_line_which_side;
	}
	
	public int EzCarEngineAtMtGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].control_info.gear_change_type;
	}
	
	public float EzCarEngineDriftRateGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].shassi_info.drift_rate;
	}
	
	public void EzCarEngineMoveDifferenceGet(int ctrl_id,out Vector3 v) {
		// Uses center and center_old from the last EzCarEngineMove1 third pass.
		v = script_game.h_car_race[ctrl_id].shassi_info.center - script_game.h_car_race[ctrl_id].shassi_info.center_old;
	}
	public void EzCarEngineMoveDifferenceRealCoordinateGet(int ctrl_id,out Vector3 v) {
		// Uses pos_now and pos_old, a different pair from the center difference above.
		v = script_game.h_car_race[ctrl_id].shassi_info.pos_now - script_game.h_car_race[ctrl_id].shassi_info.pos_old;
	}

	private bool EzCarEnginePathAreaInOutGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].way_info.path_area_out_flg;
	}

	//////衝撃データ受信
	public int EzCarEngineStatusBitWallHitGet(int ctrl_id) {
		// When the replay record mode is 1, no wall-hit bits are reported. Otherwise this returns
		// the bitmask rebuilt in EzCarEngineMove2.
		if(script_replay_record.H_Replay_Record_Mode_Get() == 1){
			return 0;
		}else{
			return script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit;
		}
	}
	
	public bool EzCarEnginencarWallHitUseBackFlgBoostGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].shassi_info.car_wall_hit_use_back_flg_boost;
	}
	
	public bool EzCarEngineCompelBrakeFlgGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].engine_info.compel_brake_flg;
	}
	
	public bool EzCarEngineIoFlgGet(int ctrl_id) {
		return script_game.h_car_race[ctrl_id].io_flg;
	}
}
