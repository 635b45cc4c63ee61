/*
 * Sets up and advances the chassis state of each car, held in script_game.h_car_race[] and indexed
 * by ctrl_id up to GameModeGame.H_CAR_RACE_CTRL.MAX. A car slot is reset with H_Car_Race_Init and
 * then placed with H_Car_Race_Pos_Set. Placement shifts the four chassis corner nodes to the start
 * point, rebuilds the wall and car hit outlines, and runs the engine and suspension steps many
 * times so the car starts settled. The per-frame helpers move the corners, hold them in a rigid
 * rectangle, rebuild the orientation matrix m from them, decay linear and spin inertia, turn the
 * wheels and detect a quick brake press. All state lives in the shared array, so callers must run
 * these methods in order on the same ctrl_id.
 */
using UnityEngine;
public class hd_car_race : MonoBehaviour{

/// <summary>
/// Shared game state; every method reads and writes cars through script_game.h_car_race[ctrl_id],
/// so this must be resolved before any of them runs.
/// </summary>
GameModeGame		script_game;	// get Location ゲーム関数が入った場所
/// <summary>
/// Geometry helper used for every length, direction, center, normal and angle computed from the
/// chassis nodes.
/// </summary>
Math				script_math;
hd_car_race			script_hd_car_race;
/// <summary>
/// Engine component: supplies the gravity, grip range, slope limit and frame rate constants, and
/// runs the three EzCarEngineMove stages during placement.
/// </summary>
hd_ez_car_engine	script_hd_ez_car_engine;
/// <summary>
/// Camera component: switched to the placed car in H_Car_Race_Pos_Set and queried for camera_rate
/// in H_Car_Race_Move.
/// </summary>
hd_car_race_camera	script_car_race_camera;
/// <summary>
/// Suspension component, run 60 times per placement to settle the car before play.
/// </summary>
hd_car_race_suspension script_suspension;

	/// <summary>
	/// Resolves the collaborators once before any other method runs. ScriptGame is looked up by
	/// object name, and every other component must sit on Camera.mainCamera; if one is missing,
	/// GetComponent gives null and the first call through that field throws.
	/// </summary>
	void Awake(){
		script_game            = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		script_math            = Camera.mainCamera.GetComponent<Math>();
		script_hd_car_race     = Camera.mainCamera.GetComponent<hd_car_race>();
		script_hd_ez_car_engine= Camera.mainCamera.GetComponent<hd_ez_car_engine>();
		script_car_race_camera = Camera.mainCamera.GetComponent<hd_car_race_camera>();
		script_suspension      = Camera.mainCamera.GetComponent<hd_car_race_suspension>();
	}

// ----------------------------------------------
//			レースカーの初期化
// ----------------------------------------------
public void H_Car_Race_Init_All(){	// レース全体で走てる車のINIT

	// Resets every slot, used or not, to not displayed with io_flg off, and clears its oval lap
	// state: oval_round starts at -1, while oval_times and oval_round_top start at 0. Call this
	// before setting up single cars, because H_Car_Race_Init turns disp_flg back on only for the
	// slot it is given.
	for(int i=0; i<(int)GameModeGame.H_CAR_RACE_CTRL.MAX; i++){
	 script_game.h_car_race[i].disp_flg = false ;
	 script_game.h_car_race[i].io_flg = false ;
	 script_game.h_car_race[i].way_info.oval_times = 0 ;
	 script_game.h_car_race[i].way_info.oval_round = -1 ;
	 script_game.h_car_race[i].way_info.oval_round_top = 0 ;
	 script_game.h_car_race[i].way_info.oval_round_up_one_flame_flg = false ;
	 script_game.h_car_race[i].way_info.oval_round_flg = 0 ;
	}
	
}
/// <summary>
/// Puts one slot into its starting state and marks it in use. Corner nodes now, old and old2 are
/// all copied from default_diff_node, so the chassis sits in its local default shape with no
/// difference between frames. H_Car_Race_Pos_Set later adds the world position onto node_now, so
/// Init must run again before each new placement of a slot, or the offsets would add up.
/// </summary>
public void H_Car_Race_Init(int ctrl_id){
	// CAR INIT
	script_game.h_car_race[ctrl_id].control_info.speed_arrival_time_rate = 0.010f;	// 速度に到着するプレーヤー時間
	// SHASSI INIT
	script_game.h_car_race[ctrl_id].shassi_info.node_now[0] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0];
	script_game.h_car_race[ctrl_id].shassi_info.node_now[1] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1];
	script_game.h_car_race[ctrl_id].shassi_info.node_now[2] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2];
	script_game.h_car_race[ctrl_id].shassi_info.node_now[3] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[0] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[1] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[2] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[3] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[0] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[1] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[2] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[3] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3];
	// Rest lengths for the rigid pass: [0] is corner 0 to 1, [1] is corner 0 to 2 and [2] is the
	// diagonal corner 0 to 3. H_Car_Race_Shassi_Rigid_Normal reuses [0] for 2 to 3, [1] for 1 to 3
	// and [2] for the other diagonal 1 to 2, so the default shape is treated as a rectangle with
	// equal opposite sides and equal diagonals.
	script_game.h_car_race[ctrl_id].shassi_info.default_length[0] = script_math.CalcLength2d(script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[1]);
	script_game.h_car_race[ctrl_id].shassi_info.default_length[1] = script_math.CalcLength2d(script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[2]);
	script_game.h_car_race[ctrl_id].shassi_info.default_length[2] = script_math.CalcLength2d(script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[3]);
	// Copied from the engine constant; H_Car_Race_Move subtracts it from every tire's vertical
	// step, so it acts as a downward pull per frame.
	script_game.h_car_race[ctrl_id].shassi_info.gravity = script_hd_ez_car_engine.H_CAR_ENGINE_GRAVITY;	// 重力

	// Speed, slip and rotation step all start at zero. With a positive H_SLOPE_RESISTANCE_LIMIT,
	// the first H_Car_Race_Minimum_Turning_Radius call therefore takes its zero branch and does
	// not turn the car.
	script_game.h_car_race[ctrl_id].shassi_info.rot_step = 0.0f;	// 回転ステップ
	script_game.h_car_race[ctrl_id].shassi_info.speed_length = 0.0f;		// スピード(m)
	script_game.h_car_race[ctrl_id].shassi_info.speed_length_answer = 0.0f;	// スピード(m)
	script_game.h_car_race[ctrl_id].shassi_info.speed_length_rubber_band = 0.0f;	// ゴムバンド(m)
	script_game.h_car_race[ctrl_id].shassi_info.slip_angle = 0.0f;		// スリップ角
	script_game.h_car_race[ctrl_id].shassi_info.slip_angle_rate = 0.0f;	// 横流れ量 1 ～ 0
	script_game.h_car_race[ctrl_id].shassi_info.slip_angle_rate_sign_here = 0.0f;	// posの向いている方向位置 1 ～ -1
	script_game.h_car_race[ctrl_id].shassi_info.base_time = 1.0f;		// 加速を規定のフレームレートで計算するための基本時間
	// ENGINE INIT
	// TRANSMISSION INIT
	script_game.h_car_race[ctrl_id].engine_info.gear_neutral_flg = false;		// ニュートラルフラグ
	// rpm_needle_answer_red_zone_flg レッドゾーンを超えたかどうかのフラグ
	script_game.h_car_race[ctrl_id].engine_info.rpm_needle_answer_red_zone_flg = false;
	// VEHICLE INIT
	script_game.h_car_race[ctrl_id].engine_info.io_accel_rate = 0.0f;			// アクセル回転率１～０
	// A zero brake input puts H_Car_Race_Brake_Quick_Distinction_Calc in its released branch,
	// which clears brake_quick_frame on the first call.
	script_game.h_car_race[ctrl_id].engine_info.io_brake_usually_rate = 0.0f;	// ブレーキ更新回転率１～０
	script_game.h_car_race[ctrl_id].engine_info.io_steer_rate = 0.0f;			// ステア更新回転率１～－１
	script_game.h_car_race[ctrl_id].engine_info.io_steer_scale = 0.0f;			// ステアリングの回転率
	script_game.h_car_race[ctrl_id].engine_info.io_steer_analog_pad_interpolat = 0.0f;
	script_game.h_car_race[ctrl_id].engine_info.mission_mode = 0;				// 自動簡易ミッションと,手動簡易ミッション 0=auto 1=manual
	script_game.h_car_race[ctrl_id].engine_info.pilot_mode = 0;					// プレーヤー操作とCPU 0=player controll 1=cpu controll
	script_game.h_car_race[ctrl_id].engine_info.atmt_scale = 1.0f;				// 0～1のアタッチメントの加速ブースト値
	// HARD HIT 跳ね返る系の処理
	script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit = 0;
	// Wall-hit bits, hit frame counters and push-back flags are cleared, so a restarted car
	// carries no hit state from its previous run.
	script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_frame_count = 0;
	script_game.h_car_race[ctrl_id].hit_info.status_wall_front_hit_frame_count = 0;
	script_game.h_car_race[ctrl_id].hit_info.push_back_flg = false;
	script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg = false;
	// SLOPE前後 スリップ進行方向とノーズ方向が違うなら、自動的に加速を制御する
	// スロープ攻めは角度にる加速度で外に吹っ飛ぶ調整
	script_game.h_car_race[ctrl_id].shassi_info.slope_front_inertia = 0.0f;	// SLOPE_FRONT前後 
																	// 速度x前後加速値x速度x前後加速値＝（＋）スリップ進行方向に速度を下げる処理は、抵抗値をあげる処理にする
																	// 速度x前後加速値x速度x前後加速値＝（－）スリップ進行方向に速度を上げる処理は、抵抗値をあげる処理にする
	script_game.h_car_race[ctrl_id].shassi_info.slope_front_resistance_rate = 0.188f;	// スリップ角によるポケットの抵抗
	script_game.h_car_race[ctrl_id].shassi_info.slope_front_decline_rate = 0.9f;		// スリップ角の修正率
	script_game.h_car_race[ctrl_id].shassi_info.slope_front_accel_false_resistance_rate = 0.0f;// 加速誤認アクセル抵抗や0.188f*((最大スピード(300/H_SPEED_SCALE)-速度)/(最大スピード(300/H_SPEED_SCALE)*0.8f));
	script_game.h_car_race[ctrl_id].shassi_info.slope_front_brake_false_resistance_rate = 0.0f;	// 加速誤認ブレーキ抵抗や0.188f*((最大スピード(300/H_SPEED_SCALE)-速度)/(最大スピード(300/H_SPEED_SCALE)*0.8f));
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia.x	= 0.0f;	// SLOPE_SIDE LRの横加速射影 
																	// 速度x横加速値x速度x横加速値＝（＋）スリップ進行方向の左右方向を修正する処理
																	// 0=前方 1=左方 2=上方
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia.y	= 0.0f;	// SLOPE_SIDE LRの横加速射影 
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia.z	= 0.0f;	// SLOPE_SIDE LRの横加速射影 
	// The side terms take the same starting rates as the front terms set above, 0.188 resistance
	// and 0.9 decline, and the side inertia vector was zeroed one component at a time.
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_resistance_rate = 0.188f;	// スリップ角によるポケットの抵抗
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_decline_rate = 0.9f;		// スリップ角の修正率
	script_game.h_car_race[ctrl_id].shassi_info.slope_side_compel_slide_flg = false;
	// inertia_rot_rate starts at 0. Until H_Car_Race_Inertia_Rot_Set supplies another rate, every
	// H_Car_Race_Inertia_Rot_Calc call multiplies inertia_rot down to zero.
	script_game.h_car_race[ctrl_id].shassi_info.inertia_rot_rate = 0.0f;				// 化身率
	script_game.h_car_race[ctrl_id].shassi_info.inertia_rot = 0.0f;							// 化身量
	script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_step = 0.012f;					// (1.0 / 42.0f)重力抵抗ステップ/フレーム 42フレームで１＝１秒
	// Both way distances start equal at zero, so their first difference is zero.
	script_game.h_car_race[ctrl_id].way_info.distance = 0.0f;								// WAY用のDISTANCE
	script_game.h_car_race[ctrl_id].way_info.distance_old = 0.0f;							// WAY用のDISTANCE
	// ジャンプフラグ(NODE REAR&FRONT 中心角が傾きすぎ)
	script_game.h_car_race[ctrl_id].tiya_info.jump_flg = false;
	script_game.h_car_race[ctrl_id].tiya_info.jump_flame_count = 0;				// ジャンプしてあれから経過したフレーム
	script_game.h_car_race[ctrl_id].tiya_info.jump_flg_se = false;				// ジャンプ1回SE
	script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se = 0;						// ジャンプ着地のWEIT_SE
	script_game.h_car_race[ctrl_id].tiya_info.jump_front_count = 0;				// ジャンプ前方のタイヤの接地カウンタ
	script_game.h_car_race[ctrl_id].tiya_info.jump_rear_count = 0;					// ジャンプ後方のタイヤの接地カウンタ
	script_game.h_car_race[ctrl_id].tiya_info.jump_front_landing_flg = false;		// ジャンプ前方着地フレーム
	script_game.h_car_race[ctrl_id].tiya_info.jump_rear_landing_flg = false;		// ジャンプ後方着地フレーム
	// Per-wheel slip angles start at zero; H_Car_Race_Tiya_Rot adds slip_rot_z to that wheel's
	// rotation on every call.
	script_game.h_car_race[ctrl_id].tiya_info.slip_rot_z[0] = 0.0f;			// 四輪のスリップ角度
	script_game.h_car_race[ctrl_id].tiya_info.slip_rot_z[1] = 0.0f;			// 四輪のスリップ角度
	script_game.h_car_race[ctrl_id].tiya_info.slip_rot_z[2] = 0.0f;			// 四輪のスリップ角度
	script_game.h_car_race[ctrl_id].tiya_info.slip_rot_z[3] = 0.0f;			// 四輪のスリップ角度
	script_game.h_car_race[ctrl_id].tiya_info.slip_rate = 0.0f;				// スリップ量  1～0
	script_game.h_car_race[ctrl_id].shassi_info.camera_rot_inverse_spin = 0.0f;		// カメラ行列の逆回転
	script_game.h_car_race[ctrl_id].shassi_info.camera_p_rate = 0.0f;				// カメラがプレーヤー注視点に集中する率 1～０
	script_game.h_car_race[ctrl_id].shassi_info.camera_p_interpolat = 0.0f;				// カメラがプレーヤー注視点の補完を始める量
	// Both spin flags start false. H_Car_Race_Inertia_Rot_Calc sets the end flag only while
	// spin_flg is true, so it cannot report a spin end before spin_flg has been set.
	script_game.h_car_race[ctrl_id].shassi_info.spin_flg = false;					// スピン中
	script_game.h_car_race[ctrl_id].shassi_info.spin_end_one_flame_flg = false;		// スピン終えた直後のフレームだけ true
	script_game.h_car_race[ctrl_id].shassi_info.camera_to_steering_rot_interpolation = 0.0f;						// INIT カメラが方向転換した時の補完量の初期化。
	script_game.h_car_race[ctrl_id].shassi_info.twist = 0.0f;
	script_game.h_car_race[ctrl_id].shassi_info.twist_interpolat = 0.0f;
	// コントロールの初期化
	script_game.h_car_race[ctrl_id].control_info.grip_range = script_hd_ez_car_engine.H_CAR_ENGINE_GRIP_RANGE;					// グリップ度
																													// スピンモードの抵抗は、グリップ力で影響を受ける
																													// グリップを上げると、スピンやコーナリング抵抗を弱められる。
	script_game.h_car_race[ctrl_id].control_info.gear_now = 0;						// ギアの値
	// gear_old starts at -1 and gear_now at 0, so the two gear values begin unequal.
	script_game.h_car_race[ctrl_id].control_info.gear_old = -1;						// ギアの値di
	script_game.h_car_race[ctrl_id].control_info.drift_reverberation_rate = 0.0f;	// ドリフトの残存率
	// 車を操作するモードの初期化
	script_game.h_car_race[ctrl_id].car_type = 0;	// レースカータイプ 0= プレーヤーの車
													// 1=CPU操作 2=プレーヤーライバル 3=CPU操作
	// この車を使うフラグのon
	script_game.h_car_race[ctrl_id].disp_flg = true;
	// The two total rates are set to 1.0 last, after the slot has been marked in use.
	script_game.h_car_race[ctrl_id].control_info.total_gear_acceleration_rate = 1.0f;
	script_game.h_car_race[ctrl_id].control_info.total_speed_max_rate = 1.0f;

}
// ----------------------------------------------
//			距離の位置を求める
// ----------------------------------------------
public void	H_Car_Race_Distance_2_Pos_Set( int ctrl_id, int type, float distance, float center_line_length){
}
// ----------------------------------------------
//			位置を設定する
// ----------------------------------------------
public void	H_Car_Race_Pos_Set( int ctrl_id, int type, Vector3 pos , float rot){
// Places a car already set up by H_Car_Race_Init at pos with heading rot, then lets it settle. ca
// snapshots the disp_flg of every slot, so the other cars can be hidden during settling and put
// back at the end; its length equals the slot count.
int			i;
bool[]		ca = new bool[(int)GameModeGame.H_CAR_RACE_CTRL.MAX];
Vector3		h;

	// h is pos raised by 3.8 on y. All four tire heights, now and old, take that height, so each
	// tire's step y_now minus y_old starts at zero.
	h = pos;
	/// ホイール位置にCARの始まりを合せる
	h.y += 3.8f;

	// タイヤの高さを引き継ぐ
	script_game.h_car_race[ctrl_id].tiya_info.y_now[0] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_now[1] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_now[2] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_now[3] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[0] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[1] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[2] = h.y;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[3] = h.y;	// 0=左上 1=右上 2=左下 3=右下
/// CARとTIYAの高さを合せる
	script_game.h_car_race[ctrl_id].tiya_info.y_v[0] = 0 ;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_v[1] = 0 ;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_v[2] = 0 ;	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_v[3] = 0 ;	// 0=左上 1=右上 2=左下 3=右下

	// Both rot and rot_answer store rot minus 90 degrees, so the steering and slip targets built
	// in H_Car_Race_Move start at the same point. Example: rot 90 stores 0.
	script_game.h_car_race[ctrl_id]. shassi_info.rot = rot - 90.0f;
	script_game.h_car_race[ctrl_id].shassi_info.rot_answer = rot - 90.0f;

	// The order matters. Distance_2_Pos_Init moves the nodes to h, the rigid pass restores the
	// rest lengths, and only then is the wall box built from the final corners. The car outline
	// comes last because it is built from the wall box.
	H_Car_Race_Distance_2_Pos_Init(ctrl_id, h);
	H_Car_Race_Shassi_Rigid_Normal(ctrl_id);		// 質量保存の法則で、リジットを正常な状態に保つ
	H_Car_Race_Shassi_Hit(ctrl_id);
	H_Car_Race_Car_Hit(ctrl_id);


	// 壁の当たり判定のINIT
	for(i=0;i<4;i++){
	 // The old wall corners are set equal to the new ones, so right after placement the outline
	 // has no movement between frames.
	 script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[i] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[i] ;
	}
	
	// All eight car hit points are copied the same way; this count matches what H_Car_Race_Car_Hit
	// fills.
	for(i=0;i<8;i++){
		script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[i] =  script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[i] ;
	}
	

	// 車のリグッドの状態を連続補正する
	for(i=0;i<(int)GameModeGame.H_CAR_RACE_CTRL.MAX;i++){
		ca[i] = script_game.h_car_race[i].disp_flg;
	}
	// Every slot is switched off and only ctrl_id is switched back on, so while the settling
	// passes below run, this car is the only one with disp_flg true. ca keeps the real values for
	// the restore.
	for(i=0;i<(int)GameModeGame.H_CAR_RACE_CTRL.MAX;i++){
		script_game.h_car_race[i].disp_flg = false;
	}
	script_game.h_car_race[ctrl_id].disp_flg = true;
	////// サスペンションの林郡有りの当たり判定計算
	// タイヤのY軸を読み込み
	script_car_race_camera.H_Car_Race_Camera_Change(ctrl_id);

	// Runs the three engine stages in the fixed order 1, 2, 3,
	// H_DIFFERENTIATION_INIT_START_LOOP.MAX times.
	for(i=0;i<(int)hd_ez_car_engine.H_DIFFERENTIATION_INIT_START_LOOP.MAX;i++){
script_hd_ez_car_engine.EzCarEngineMove1();
script_hd_ez_car_engine.EzCarEngineMove2();
script_hd_ez_car_engine.EzCarEngineMove3();
 // Only on the first pass, after the stages have run once, the four body nodes take shassi_node's
 // values with 4.9 added to y, the same for old and now. Their velocities are zeroed, so the body
 // starts above the chassis with no motion. Later passes do not touch the body here.
 if(i==0){
	script_game.h_car_race[ctrl_id].body_info.node_old[0][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][0];
	script_game.h_car_race[ctrl_id].body_info.node_now[0][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][0];
	script_game.h_car_race[ctrl_id].body_info.node_old[0][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_now[0][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_old[0][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][2];
	script_game.h_car_race[ctrl_id].body_info.node_now[0][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[0][2];
 
	script_game.h_car_race[ctrl_id].body_info.node_old[1][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][0];
	script_game.h_car_race[ctrl_id].body_info.node_now[1][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][0];
	script_game.h_car_race[ctrl_id].body_info.node_old[1][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_now[1][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_old[1][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][2];
	script_game.h_car_race[ctrl_id].body_info.node_now[1][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[1][2];

	script_game.h_car_race[ctrl_id].body_info.node_old[2][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][0];
	script_game.h_car_race[ctrl_id].body_info.node_now[2][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][0];
	script_game.h_car_race[ctrl_id].body_info.node_old[2][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_now[2][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_old[2][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][2];
	script_game.h_car_race[ctrl_id].body_info.node_now[2][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[2][2];

	script_game.h_car_race[ctrl_id].body_info.node_old[3][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][0];
	script_game.h_car_race[ctrl_id].body_info.node_now[3][0] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][0];
	script_game.h_car_race[ctrl_id].body_info.node_old[3][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_now[3][1] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][1]+4.9f;
	script_game.h_car_race[ctrl_id].body_info.node_old[3][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][2];
	script_game.h_car_race[ctrl_id].body_info.node_now[3][2] = script_game.h_car_race[ctrl_id].body_info.shassi_node[3][2];

	script_game.h_car_race[ctrl_id].body_info.node_v[0][0] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[0][1] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[0][2] = 0.0f;

	script_game.h_car_race[ctrl_id].body_info.node_v[1][0] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[1][1] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[1][2] = 0.0f;

	script_game.h_car_race[ctrl_id].body_info.node_v[2][0] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[2][1] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[2][2] = 0.0f;

	script_game.h_car_race[ctrl_id].body_info.node_v[3][0] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[3][1] = 0.0f;
	script_game.h_car_race[ctrl_id].body_info.node_v[3][2] = 0.0f;

 }
	}
	
	

	// Runs sixty suspension steps on this car alone, still with every other slot hidden.
	for(i=0;i<60;i++){
		script_suspension.H_Car_Race_Suspension(ctrl_id);
	}
	
	// 他の車のアクティブを戻す
	for(i=0;i<(int)GameModeGame.H_CAR_RACE_CTRL.MAX;i++){
		// Puts back each slot's disp_flg from the snapshot, so other cars' visibility is the same
		// as before the call.
		script_game.h_car_race[i].disp_flg = ca[i] ;
	}


}

// ----------------------------------------------
//			distance-Posを求めるINIT
// ----------------------------------------------
void	H_Car_Race_Distance_2_Pos_Init( int ctrl_id, Vector3 pos ){

	// Sets pos_now, center and the corner offsets for a car whose node_now still holds
	// default_diff_node. gravity_rate and its old copy are zeroed first, so both weighted-center
	// calls below use rate 0.
	script_game.h_car_race[ctrl_id].shassi_info.gravity_rate = 0.0f; 
	script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_old = 0.0f; 

	Vector3 a ;

	// まずは、デフォルト距離から、自由自在に変化できるように、現在のグラビティにＤＦ距離を足し算する。
	script_math.CalcRigidOnlineCenterGravity(	script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0], 
												script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1], 
												script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2], 
												script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3], 
												script_game.h_car_race[ctrl_id].shassi_info.gravity_rate, 
												out a
												);
	// gravity_diff_node keeps each corner's offset from the weighted center of the default shape.
	// Because node_now equals default_diff_node here, this is each default corner minus the center
	// of those same four points, and it does not depend on pos.
	script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0] - a ;
	script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[1] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1] - a ;
	script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2] - a ;
	script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[3] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3] - a ;

	// 位置の初期化
	script_game.h_car_race[ctrl_id].shassi_info.node_now[0] += pos ;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[1] += pos ;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[2] += pos ;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[3] += pos ;
	
	// After every corner has been shifted by pos, old and old2 are set to the placed corners, so
	// the first difference between now and old is zero.
	script_game.h_car_race[ctrl_id].shassi_info.node_old[0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[1] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2];
	script_game.h_car_race[ctrl_id].shassi_info.node_old[3] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[1] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2];
	script_game.h_car_race[ctrl_id].shassi_info.node_old2[3] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3];
	
	//3点の加権平均で中心位置を求める
	script_math.CalcRigidOnlineCenterGravity( 	script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
												script_game.h_car_race[ctrl_id].shassi_info.node_now[1],
												script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
												script_game.h_car_race[ctrl_id].shassi_info.node_now[3],
												script_game.h_car_race[ctrl_id].shassi_info.gravity_rate,
												out script_game.h_car_race[ctrl_id].shassi_info.pos_now);
	// pos_old matches pos_now for the same reason: there is no displacement on the first frame.
	script_game.h_car_race[ctrl_id].shassi_info.pos_old = script_game.h_car_race[ctrl_id].shassi_info.pos_now;
	script_math.CalcRigidCenter( 	script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[1],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[3],
									out script_game.h_car_race[ctrl_id].shassi_info.center);
	script_game.h_car_race[ctrl_id].shassi_info.center_old =  script_game.h_car_race[ctrl_id].shassi_info.center;
	
	// center_old is set 0.01 away from center on x, so the two are never exactly equal right after
	// placement.
	script_game.h_car_race[ctrl_id].shassi_info.center_old.x += 0.01f ;

	// ステアリングを補正する 
	script_game.h_car_race[ctrl_id].engine_info.io_steer_analog_pad_interpolat = 0.0f ;
}

// ----------------------------------------------
//		レースカーの位置に物理的に加算
// ----------------------------------------------
public void	H_Car_Race_Shassi_Pos_Add( int ctrl_id, Vector3 add){
	// Shifts all four corners on x and z only; add.y is ignored. pos_now, center and the hit
	// outlines are not changed here and keep their values until the next call that rebuilds them.
	script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x += add.x;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z += add.z;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x += add.x;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z += add.z;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x += add.x;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z += add.z;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x += add.x;
	script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z += add.z;
}
// ----------------------------------------------
//		センターを求める
// ----------------------------------------------
public void	H_Car_Race_Center(int ctrl_id){
	// Refreshes center from the current corners with CalcRigidCenter, which takes no gravity_rate,
	// unlike the weighted call that sets pos_now.
	Vector3 a;
	script_math.CalcRigidCenter( script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
								script_game.h_car_race[ctrl_id].shassi_info.node_now[1],
								script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
								script_game.h_car_race[ctrl_id].shassi_info.node_now[3], out a);
	script_game.h_car_race[ctrl_id].shassi_info.center = a ;
}
// ----------------------------------------------
//		シャシの当たり判定を求める四角形の平面情報
// ----------------------------------------------
public void	H_Car_Race_Shassi_Hit( int ctrl_id){
// Builds the flat wall-hit rectangle node_hit_wall around the chassis, using the corner average as
// its middle. The rectangle reaches hw to each side, hit_wall_box_hf toward the front and
// hit_wall_box_hb toward the rear; hw is half of hit_wall_box_w.
float hw = script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_w * 0.5f ;	// 50cm y
float hf = script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_hf ;	// 190cm x
float hb = script_game.h_car_race[ctrl_id].shassi_info.hit_wall_box_hb ;	// 240cm x
Vector3 awp,bwp,c,nf,nr ;

	// awp is the plain mean of the four corners; each axis is summed and multiplied by 0.25.
	awp.x = ( 
	           script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x
	         ) * 0.25f;
	awp.y = (
	          script_game.h_car_race[ctrl_id].shassi_info.node_now[0].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].y
	        ) * 0.25f ;
	awp.z = (
	          script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z
	        ) * 0.25f ;
	awp.y += 14.0f * script_game.UNITY_SCALE ;	// 車高14cmレース用車高

	// 前後の中点
	bwp.x = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x) * 0.5f;
	bwp.y = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].y) * 0.5f;
	bwp.z = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z) * 0.5f;
	nf.x = (script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x) * 0.5f;
	nf.y = (script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].y) * 0.5f;
	nf.z = (script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z) * 0.5f;
	// c is the direction CalcLineDirection gives between the midpoint of corners 2 and 3 and the
	// midpoint of corners 0 and 1, which is the car's long axis.
	c = script_math.CalcLineDirection(nf, bwp);	//前方向計算

	// 左右の中点
	bwp.x = (script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x) * 0.5f;
	bwp.y = (script_game.h_car_race[ctrl_id].shassi_info.node_now[1].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].y) * 0.5f;
	bwp.z = (script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z) * 0.5f;
	nf.x = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x) * 0.5f;
	nf.y = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].y + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y) * 0.5f;
	nf.z = (script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z) * 0.5f;
	// nr is taken the same way from the midpoint of corners 1 and 3 and the midpoint of corners 0
	// and 2, which is the cross axis.
	nr = script_math.CalcLineDirection(nf, bwp);	//横方向計算

	// Corners 0 and 1 go hf along c and corners 2 and 3 go hb against c; even corners take minus
	// nr and odd corners plus nr. Only x and z are offset, and all four share awp.y. Example: with
	// awp at the origin, c (0,0,1), nr (1,0,0), hw 2, hf 1.9 and hb 2.4, the corners are
	// (-2,y,1.9), (2,y,1.9), (-2,y,-2.4) and (2,y,-2.4).
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].x = awp.x - nr.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].y = awp.y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].z = awp.z - nr.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].x += c.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].z += c.z * hf;

	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].x = awp.x + nr.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].y = awp.y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].z = awp.z + nr.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].x += c.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].z += c.z * hf;

	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].x = awp.x - nr.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].y = awp.y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].z = awp.z - nr.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].x -= c.x * hb;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].z -= c.z * hb;

	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].x = awp.x + nr.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].y = awp.y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].z = awp.z + nr.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].x -= c.x * hb;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].z -= c.z * hb;
}
// ----------------------------------------------
//		衝突の車の当たり判定を求める
// ----------------------------------------------
public void	H_Car_Race_Car_Hit( int ctrl_id){
// Derives eight outline points from node_hit_wall, so H_Car_Race_Shassi_Hit must already have run
// for this car. Each edge of the rectangle gets two points. Each point moves from one end corner
// along that edge, the two in opposite directions by the same distance: hw, which is 5.2 scaled,
// on edges 0-1 and 2-3, and hf, which is 2.2 scaled, on edges 1-3 and 0-2.
Vector3 nml ;
	// 壁に4Pが1?対して左右衝突方向性を求める
	float hw = 5.2f * script_game.UNITY_SCALE ;	// 左右の幅
	float hf = 2.2f * script_game.UNITY_SCALE ;	// 前後の幅

	nml = script_math.CalcLineDirection(script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0],script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1]);
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[0].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].x + nml.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[0].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[0].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].z + nml.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[1].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].x - nml.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[1].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[1].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].z - nml.z * hw;
	
	// Points 2 and 3 lie on edge 1-3, next to corners 1 and 3, so the numbering keeps going around
	// the rectangle.
	nml = script_math.CalcLineDirection(script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1],script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3]);
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[2].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].x + nml.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[2].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[2].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1].z + nml.z * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[3].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].x - nml.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[3].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[3].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].z - nml.z * hf;
	
	
	// Points 4 and 5 lie on edge 2-3, with 4 by corner 3 and 5 by corner 2, so the walk continues
	// from point 3.
	nml = script_math.CalcLineDirection(script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2],script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3]);
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[4].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].x - nml.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[4].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[4].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3].z - nml.z * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[5].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].x + nml.x * hw;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[5].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[5].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].z + nml.z * hw;

	// Points 6 and 7 lie on edge 0-2, with 6 by corner 2 and 7 by corner 0, which closes the loop
	// back to point 0.
	nml = script_math.CalcLineDirection(script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0],script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2]);
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[6].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].x - nml.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[6].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[6].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2].z - nml.z * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[7].x = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].x + nml.x * hf;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[7].y = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].y;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[7].z = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0].z + nml.z * hf;
}
// ----------------------------------------------
//		向きを求める為の、最小回転フレーム半径を求める処理
// ----------------------------------------------
public void	H_Car_Race_Minimum_Turning_Radius( int ctrl_id ){
// Turns the heading rot by the steering step, limited to what the current speed allows. The
// combined value speed_length plus slope_front_inertia chooses the branch: above the slope limit
// the car turns normally, below the negative limit it turns in reverse, and in between it does not
// turn.
float			radius;					// 回転率

	// In the forward branch, the turn limit is rebuilt from a tenth of the combined speed. The
	// speed goes through CalcLength_2_SpeedGet at the engine frame rate and then through
	// CalcMinimumTurningFrameRadius with this car's minimum_turning_radius.
	if(script_game.h_car_race[ctrl_id].shassi_info.speed_length+script_game.h_car_race[ctrl_id].shassi_info.slope_front_inertia >script_hd_ez_car_engine.H_SLOPE_RESISTANCE_LIMIT) {
	// 速度を計算して回転値を出そう
	script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius =
	 script_math.CalcMinimumTurningFrameRadius( 
	 	script_math.CalcLength_2_SpeedGet(Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.speed_length*0.1f+script_game.h_car_race[ctrl_id].shassi_info.slope_front_inertia*0.1f),	// 加速分も足さないと、加速時に曲がらなくなる
	 							 1.0f,(int)script_hd_ez_car_engine.H_FRAME_RATE),
	 	script_game.h_car_race[ctrl_id].control_info.minimum_turning_radius
	 	);
	// The raw turn is the steering step times handle_rate, less the slip sign times 1.0001, so a
	// slip to one side takes away from the steering toward that side.
	radius = script_game.h_car_race[ctrl_id].shassi_info.rot_step * script_game.h_car_race[ctrl_id].control_info.handle_rate -
												script_game.h_car_race[ctrl_id].shassi_info.slip_angle_rate_sign_here*1.0001f;	//滑り角度
	}
	  else if(script_game.h_car_race[ctrl_id].shassi_info.speed_length+script_game.h_car_race[ctrl_id].shassi_info.slope_front_inertia <-script_hd_ez_car_engine.H_SLOPE_RESISTANCE_LIMIT) {

	// 速度を計算して回転値を出そう
	script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius =
	 script_math.CalcMinimumTurningFrameRadius( 
	 	script_math.CalcLength_2_SpeedGet(Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.speed_length*0.1f+script_game.h_car_race[ctrl_id].shassi_info.slope_front_inertia*0.1f),	// 加速分も足さないと、加速時に曲がらなくなる
	 							 1.0f,(int)script_hd_ez_car_engine.H_FRAME_RATE),
	 	script_game.h_car_race[ctrl_id].control_info.minimum_turning_radius
	 	);
	radius = script_game.h_car_race[ctrl_id].shassi_info.rot_step * script_game.h_car_race[ctrl_id].control_info.handle_rate -
												script_game.h_car_race[ctrl_id].shassi_info.slip_angle_rate_sign_here*1.0001f;	//滑り角度
	// Reversing flips the sign of the turn, so the same steering input turns the heading the other
	// way.
	radius *= -1.0f;	// バック時は逆回転
	}else{
	  // In the middle branch the turn is zero, and minimum_turning_frame_radius keeps the value
	  // from the last moving frame.
	  radius = 0.0f;
	}

	// The turn is clamped to plus or minus the limit. Example: rot_step 2, handle_rate 0.5 and
	// slip sign 0 give 1; with a limit of 0.8, rot drops by 0.8 going forward, or rises by 0.8 in
	// reverse.
	if( radius > script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius ){
	 radius = script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius;
	}
	if( radius < -script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius ){
	 radius = -script_game.h_car_race[ctrl_id].shassi_info.minimum_turning_frame_radius;
	}

	// The turn is subtracted, so a positive turn lowers rot.
	script_game.h_car_race[ctrl_id].shassi_info.rot -= radius;
}
// ----------------------------------------------
//		引力でスピードの上限を制限する処理
// ----------------------------------------------
public void	H_Car_Race_Max_Speed_Limit(int ctrl_id){
	/// スピードリミッターを無視し
	/// 慣性だけで移動
	H_Car_Race_Inertia_Movement_Calc(ctrl_id);
	// The inertia vector is decayed by H_Car_Race_Inertia_Movement_Calc before it is added, so
	// pos_now moves by the damped value. Only x and z change, and the corner nodes are not moved
	// here.
	script_game.h_car_race[ctrl_id].shassi_info.pos_now.x += script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.x;
	script_game.h_car_race[ctrl_id].shassi_info.pos_now.z += script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.z;
}

// ----------------------------------------------
//		車の移動
// ----------------------------------------------
public void	H_Car_Race_Move(int ctrl_id, GameModeGame.H_CAR_RACE car ){
	// Runs once per frame after the corners have moved. It builds the enlarged shadow outline,
	// computes each tire's vertical velocity, updates pos_now, the steering and camera targets and
	// center, and rebuilds the orientation matrix m from the corners. Fields are written through
	// script_game.h_car_race[ctrl_id] but many are read through car, so car should describe the
	// same slot.
	Vector3 a;
	// s is the length of the probe that points ahead of pos_now for the heading targets, and it
	// also scales the height of the camera target.
	float s = 80.0f * script_game.UNITY_SCALE ;	// 80確定カメラの方向べくとる
Vector3[] vv4 = new Vector3[4];
Vector3[] vv2 = new Vector3[4];
Vector3[] vv24 = new Vector3[4];
	// Only x and z of each corner go into shadow_node; its y keeps whatever it held before.
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0][0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0][0] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0][2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0][2] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1][0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1][0] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1][2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1][2] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2][0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2][0] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2][2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2][2] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3][0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3][0] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3][2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3][2] ;		/// 車移動予定地のシャドー 0=左上 1=右上 2=左下 3=右下
	// grounding_node takes the shadow before it is enlarged, so it matches the corners' x and z.
	script_game.h_car_race[ctrl_id].shassi_info.grounding_node[0] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0];		/// 実測リアルNODE 接地面
	script_game.h_car_race[ctrl_id].shassi_info.grounding_node[1] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1];		/// 実測リアルNODE 接地面
	script_game.h_car_race[ctrl_id].shassi_info.grounding_node[2] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2];		/// 実測リアルNODE 接地面
	script_game.h_car_race[ctrl_id].shassi_info.grounding_node[3] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3];		/// 実測リアルNODE 接地面

	vv4[0] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0];
	vv4[1] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1];
	vv4[2] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2];
	vv4[3] = script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3];

	// Edge directions: [0] is the front edge 0-1, [1] is the rear edge 2-3, [2] is the left side
	// 0-2 and [3] is the right side 1-3.
	vv24[0] = script_math.CalcLineDirection( vv4[0], vv4[1] );
	vv24[1] = script_math.CalcLineDirection( vv4[2], vv4[3] );
	vv24[2] = script_math.CalcLineDirection( vv4[0], vv4[2] );
	vv24[3] = script_math.CalcLineDirection( vv4[1], vv4[3] );
	

	Vector3 h;
	h.x = vv24[0].x * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	h.y = vv24[0].y * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	h.z = vv24[0].z * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;

	// Each corner is pushed away from its neighbours along both of its edges: corners 0 and 1
	// apart by shadow_side_length each, and corner 0 away from corner 2 by shadow_front_length.
	// Example: a front edge 4 long with shadow_side_length 1 gives a shadow edge 6 long.
	vv2[0].x = vv4[0].x - h.x;
	vv2[0].y = vv4[0].y - h.y;
	vv2[0].z = vv4[0].z - h.z;

	vv2[0].x -= vv24[2].x * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;
	vv2[0].y -= vv24[2].y * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;
	vv2[0].z -= vv24[2].z * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;

	vv2[1].x = vv4[1].x + h.x;
	vv2[1].y = vv4[1].y + h.y;
	vv2[1].z = vv4[1].z + h.z;

	vv2[1].x -= vv24[3].x * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;
	vv2[1].y -= vv24[3].y * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;
	vv2[1].z -= vv24[3].z * script_game.h_car_race[ctrl_id].shassi_info.shadow_front_length;

	// The rear corners use the rear edge for the sideways push and go out by shadow_rear_length
	// along the sides, so the shadow can reach further behind than in front.
	vv2[2].x = vv4[2].x - vv24[1].x * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	vv2[2].y = vv4[2].y - vv24[1].y * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	vv2[2].z = vv4[2].z - vv24[1].z * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;

	vv2[2].x += vv24[2].x * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;
	vv2[2].y += vv24[2].y * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;
	vv2[2].z += vv24[2].z * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;
	
	vv2[3].x = vv4[3][0] + vv24[1][0] * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	vv2[3].y = vv4[3][1] + vv24[1][1] * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;
	vv2[3].z = vv4[3][2] + vv24[1][2] * script_game.h_car_race[ctrl_id].shassi_info.shadow_side_length;

	vv2[3].x += vv24[3][0] * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;
	vv2[3].y += vv24[3][1] * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;
	vv2[3].z += vv24[3][2] * script_game.h_car_race[ctrl_id].shassi_info.shadow_rear_length;


	// The enlarged corners replace shadow_node only after all four are computed, because each one
	// is built from the original corners held in vv4.
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0] = vv2[0];
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1] = vv2[1];
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2] = vv2[2];
	script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3] = vv2[3];

	// Each tire's vertical velocity is its height change since the last frame minus gravity.
	// Example: heights of 10.0 then 10.2 with gravity 0.05 give 0.15.
	script_game.h_car_race[ctrl_id].tiya_info.y_v[0] = (car.tiya_info.y_now[0] - car.tiya_info.y_old[0])*1.0f - car.shassi_info.gravity;
	script_game.h_car_race[ctrl_id].tiya_info.y_v[1] = (car.tiya_info.y_now[1] - car.tiya_info.y_old[1])*1.0f - car.shassi_info.gravity;
	script_game.h_car_race[ctrl_id].tiya_info.y_v[2] = (car.tiya_info.y_now[2] - car.tiya_info.y_old[2])*1.0f - car.shassi_info.gravity;
	script_game.h_car_race[ctrl_id].tiya_info.y_v[3] = (car.tiya_info.y_now[3] - car.tiya_info.y_old[3])*1.0f - car.shassi_info.gravity;
	// Car type 3 averages only tires 2 and 3; every other type averages all four.
	if( car.car_type != 3){
	script_game.h_car_race[ctrl_id].tiya_info.y_v_ave = (car.tiya_info.y_v[0]+car.tiya_info.y_v[1]+
	                                  car.tiya_info.y_v[2]+car.tiya_info.y_v[3])*0.25f;
	}else{
	script_game.h_car_race[ctrl_id].tiya_info.y_v_ave = (car.tiya_info.y_v[2]+car.tiya_info.y_v[3])*0.5f ;
	}
									   
	// The average is limited to at most 1.0 upward.
	if(car.tiya_info.y_v_ave > 1.00f ){
		car.tiya_info.y_v_ave = 1.0f;
	}
	
	// Old heights are saved only after the velocities have been read, so the next frame's
	// difference spans exactly one call.
	script_game.h_car_race[ctrl_id].tiya_info.y_old[0] = car.tiya_info.y_now[0];	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[1] = car.tiya_info.y_now[1];	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[2] = car.tiya_info.y_now[2];	// 0=左上 1=右上 2=左下 3=右下
	script_game.h_car_race[ctrl_id].tiya_info.y_old[3] = car.tiya_info.y_now[3];	// 0=左上 1=右上 2=左下 3=右下
	
	// 3点の加権平均で中心位置を求める
	script_math.CalcRigidOnlineCenterGravity( 
		car.shassi_info.node_now[0],
		car.shassi_info.node_now[1],
		car.shassi_info.node_now[2],
		car.shassi_info.node_now[3],
		car.shassi_info.gravity_rate,
		out a);

	// pos_now takes only x and z from the weighted center with the current gravity_rate; its y is
	// left as it was.
	script_game.h_car_race[ctrl_id].shassi_info.pos_now.x = a.x;
	script_game.h_car_race[ctrl_id].shassi_info.pos_now.z = a.z;
	
	Vector3 avec = car.shassi_info.pos_now ;
	// bvec lies s ahead of pos_now along +z. CalcRot360 turns it about pos_now by the heading
	// minus 180 degrees, once for the steering heading rot and once for the slip heading
	// rot_answer.
	Vector3 bvec = new Vector3(car.shassi_info.pos_now.x,car.shassi_info.pos_now.y,car.shassi_info.pos_now.z+s);	// カメラの方向べくとる
	script_math.CalcRot360( avec, bvec, car.shassi_info.rot-180.0f, out script_game.h_car_race[ctrl_id].shassi_info.handle_next_pos );
	script_math.CalcRot360( avec, bvec, car.shassi_info.rot_answer-180.0f, out script_game.h_car_race[ctrl_id].shassi_info.slip_next_pos);

	float c1,c2,c3,c4,c5,c6,c7;
	Vector3 vec;

	// Only the seventh camera value, camera_rate, is kept. It blends the slip target toward the
	// steering target.
	script_car_race_camera.H_Car_Race_Camera_Info_Get( ctrl_id, out c1,out c2,out c3,out c4,out c5,out c6,out c7);
	script_game.h_car_race[ctrl_id].control_info.camera_rate = c7;
	script_math.CalcVu0InterVector( out vec, car.shassi_info.slip_next_pos, car.shassi_info.handle_next_pos,car.control_info.camera_rate );
	// The height comes from m[1,2] before m is rebuilt further down, so it is the previous call's
	// matrix.
	vec.y =  script_game.h_car_race[ctrl_id].shassi_info.m[1,2] * s;
	Vector3 cpy = new Vector3( car.shassi_info.pos_now[0], 0.0f, car.shassi_info.pos_now[2] );
	// camera_nml is the direction between the blended target and pos_now flattened to y 0.
	script_game.h_car_race[ctrl_id].shassi_info.camera_nml = script_math.CalcLineDirection( vec, cpy );
	
	// center is refreshed here because the matrix translation below reads it.
	H_Car_Race_Center(ctrl_id);

	// 脚周りは変換行列にはしない
	// レース用の位置情報変更 0=LEFT~UP
	Vector3 ch;
	// Two triangle normals share the corners 0 and 1, one through corner 2 and one through corner
	// 3. Their mean gives a single up vector even when the four corners do not lie in one plane.
	script_math.CalcTriangleNormal( script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[1], out a);
	script_math.CalcTriangleNormal( script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[3],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[1], out ch);
									
	script_game.h_car_race[ctrl_id].shassi_info.average_nml.x = (a.x + ch.x) * 0.5f;
	script_game.h_car_race[ctrl_id].shassi_info.average_nml.y = (a.y + ch.y) * 0.5f;
	script_game.h_car_race[ctrl_id].shassi_info.average_nml.z = (a.z + ch.z) * 0.5f;

	// Column 1 of m is the averaged up vector. Unity's Matrix4x4 indexes [row, column], so each
	// basis vector fills a column.
	script_game.h_car_race[ctrl_id].shassi_info.m[0,1] = script_game.h_car_race[ctrl_id].shassi_info.average_nml.x;
	script_game.h_car_race[ctrl_id].shassi_info.m[1,1] = script_game.h_car_race[ctrl_id].shassi_info.average_nml.y;
	script_game.h_car_race[ctrl_id].shassi_info.m[2,1] = script_game.h_car_race[ctrl_id].shassi_info.average_nml.z;
//
	Vector3 ap;
	// ap lies 10 units up from corner 2, so the normal of corner 0, corner 2 and ap gives the
	// cross axis for column 0.
	ap.x = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + script_game.h_car_race[ctrl_id].shassi_info.average_nml.x * 10.0f;
	ap.y = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y + script_game.h_car_race[ctrl_id].shassi_info.average_nml.y * 10.0f;
	ap.z = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + script_game.h_car_race[ctrl_id].shassi_info.average_nml.z * 10.0f;

	script_math.CalcTriangleNormal( script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
									ap, out a);
	script_game.h_car_race[ctrl_id].shassi_info.m[0,0] = a.x;
	script_game.h_car_race[ctrl_id].shassi_info.m[1,0] = a.y;
	script_game.h_car_race[ctrl_id].shassi_info.m[2,0] = a.z;
	
	Vector3 ah;
	// ah lies 10 units from corner 2 against column 0, so the normal of corner 2, ap and ah gives
	// the third axis for column 2.
	ah.x = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + -script_game.h_car_race[ctrl_id].shassi_info.m[0,0] * 10.0f;
	ah.y = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y + -script_game.h_car_race[ctrl_id].shassi_info.m[1,0] * 10.0f;
	ah.z = script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + -script_game.h_car_race[ctrl_id].shassi_info.m[2,0] * 10.0f;
	
/// A wheel front 3 point setup add
	script_math.CalcTriangleNormal( script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
									ap,ah, out a);
	script_game.h_car_race[ctrl_id].shassi_info.m[0,2] = a.x;
	script_game.h_car_race[ctrl_id].shassi_info.m[1,2] = a.y;
	script_game.h_car_race[ctrl_id].shassi_info.m[2,2] = a.z;

	// Column 3 is the translation, set to center, so m maps from the chassis frame to world space.
	script_game.h_car_race[ctrl_id].shassi_info.m[0,3] = script_game.h_car_race[ctrl_id].shassi_info.center.x;
	script_game.h_car_race[ctrl_id].shassi_info.m[1,3] = script_game.h_car_race[ctrl_id].shassi_info.center.y;
	script_game.h_car_race[ctrl_id].shassi_info.m[2,3] = script_game.h_car_race[ctrl_id].shassi_info.center.z;

	// The bottom row 0, 0, 0, 1 keeps m affine.
	script_game.h_car_race[ctrl_id].shassi_info.m[3,0] = 0.0f;
	script_game.h_car_race[ctrl_id].shassi_info.m[3,1] = 0.0f;
	script_game.h_car_race[ctrl_id].shassi_info.m[3,2] = 0.0f;
	script_game.h_car_race[ctrl_id].shassi_info.m[3,3] = 1.0f;
}

// ----------------------------------------------
//		センターを求める前にバックアップを取る
// ----------------------------------------------
public void	H_Car_Race_Backup_Pos_Set(int ctrl_id){

	// node_old_2[0] must take the previous node_old[0] before node_old is overwritten, giving
	// corner 0 a second frame of history.
	script_game.h_car_race[ctrl_id].shassi_info.node_old_2[0] = script_game.h_car_race[ctrl_id].shassi_info.node_old[0];
	 
	// Copies the current corners, pos_now, both hit outlines and gravity_rate into their old
	// slots. Call this before moving the car each frame, so that the old and current values differ
	// by one step.
	script_game.h_car_race[ctrl_id].shassi_info.node_old[0] = script_game.h_car_race[ctrl_id].shassi_info.node_now[0] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_old[1] = script_game.h_car_race[ctrl_id].shassi_info.node_now[1] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_old[2] = script_game.h_car_race[ctrl_id].shassi_info.node_now[2] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_old[3] = script_game.h_car_race[ctrl_id].shassi_info.node_now[3] ;
	script_game.h_car_race[ctrl_id].shassi_info.pos_old = script_game.h_car_race[ctrl_id].shassi_info.pos_now ;

	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[0] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[0] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[1] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[1] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[2] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[3] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3] ;
	
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[0] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[0] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[1] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[1] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[2] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[2] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[3] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[3] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[4] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[4] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[5] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[5] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[6] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[6] ;
	script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_old[7] = script_game.h_car_race[ctrl_id].shassi_info.node_hit_car_now[7] ;

	// gravity_rate_old is saved last, alongside the positions.
	script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_old = script_game.h_car_race[ctrl_id].shassi_info.gravity_rate;
}
// ----------------------------------------------
//		タイヤの回転処理
// ----------------------------------------------
public void H_Car_Race_Tiya_Rot( int ctrl_id, int tiya_id,  Vector3  pos_now, Vector3 pos_old, Vector3 pos_left, Vector3 pos_right ){
// Adds this wheel's roll for the frame. rl is the distance from pos_old to the line through
// pos_left and pos_right, and pw says which side of that line pos_old is on.
float rl;
int pw;
/* 強制力割り出し
					l
				   /
				r point
				  /
			      /
			     / rll
			    p
			   /|
			  /_o
			    rolr
*/
	rl = script_math.CalcPointLineLength2d( pos_left, pos_right, pos_old );
	pw = script_math.CalcLineWrongSideOut2d( pos_old.x, pos_old.z, pos_left.x, pos_left.z, pos_right.x, pos_right.z);

	// A distance over 4.0 is cut to 4.0 before the side sign is applied, so for a non-negative
	// distance the roll input stays between -4 and 4. Example: 6 on side -1 becomes -4.
	if(rl>4.0f){	// 回転数じゃなくて、wayからの距離に直す
		rl = 4.0f;
	}
	if(pw==-1){
		rl *= -1.0f;
	}
	// 0cmから40cmの横移動量を、回転100フレームから90フレーム分へ変換
	// 36.20f=大分平均値 / 14cm -> 90度
	script_game.h_car_race[ctrl_id].tiya_info.rot_z[tiya_id] += script_math.CalcSpeedCircleRotGet( rl, script_game.h_car_race[ctrl_id].control_info.tiya_rad[tiya_id]);
	// The wheel's slip angle is added on top of the rolled amount.
	script_game.h_car_race[ctrl_id].tiya_info.rot_z[tiya_id] += script_game.h_car_race[ctrl_id].tiya_info.slip_rot_z[tiya_id];
	// The result is wrapped by CalcAngleNormalize180 so rot_z does not keep growing frame after
	// frame.
	script_game.h_car_race[ctrl_id].tiya_info.rot_z[tiya_id] = script_math.CalcAngleNormalize180(script_game.h_car_race[ctrl_id].tiya_info.rot_z[tiya_id]);
}

// ----------------------------------------------
//		完全重力慣性を制御するコレ
// ----------------------------------------------
public void	H_Car_Race_Inertia_Movement_Set(int ctrl_id, Vector3 v){
	// Adds the push to the stored x and z and forces y to zero, so inertia is horizontal only.
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.x += v.x;
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.y = 0.0f;
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.z += v.z;

	// The cap is set to 3.0 on every call and the vector's length is limited to it.
	// H_Car_Race_Inertia_Accumulation_Local_Slip_Power_Calc divides by the same cap.
	script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_movement_max = 3.0f;
	script_math.CalcVectorLimit(ref script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v, script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_movement_max);
}
// ----------------------------------------------
//		慣性を計算する
// ----------------------------------------------
void	H_Car_Race_Inertia_Movement_Calc(int ctrl_id){
	// 速度を減衰させていく
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_rate = 0.988f;
	// Each call keeps 0.988 of x and z. Example: a length of 3.0 falls to 2.964 after one call and
	// to about 1.45 after sixty.
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.x *= script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_rate;
	script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v.z *= script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_rate;
}

// ----------------------------------------------
//		慣性加速のローカルスリップパワーを計算する
// ----------------------------------------------
public void	H_Car_Race_Inertia_Accumulation_Local_Slip_Power_Calc(int ctrl_id){
// Measures how much of the horizontal inertia lies along the body's axes, as rates relative to
// inertia_accumulation_movement_max: [0] for the cross axis and [2] for the column 2 axis. m is a
// copy of body_info.m, because Matrix4x4 is a struct, so the edits below do not change the body
// matrix.
Vector3 v_plus,v_minus;
v_minus.x = 0.0f;
v_minus.y = 0.0f;
v_minus.z = 0.0f;
	// フロントの視線方向に対するスリップ角度強さ
	// リア方向への速度を、 スリップ方向 前方に PlateNodePerpendicular　してかける
	// そうと、クリッピング
	// side_inertia_movement_vのァロント(HAIKETORU)は、受け取り側でやる
Matrix4x4 m = script_game.h_car_race[ctrl_id].body_info.m;
	// Column 0's y is zeroed and the column is normalized, so the cross axis is flat. A zero
	// column stays zero under Vector3.Normalize.
	m[1,0] = 0;
Vector3 vv0;
	vv0.x = m[0,0];
	vv0.y = m[1,0];
	vv0.z = m[2,0];
		vv0 = Vector3.Normalize(vv0);
		m[0,0] = vv0.x;
		m[1,0] = vv0.y;
		m[2,0] = vv0.z;
	// v_minus is the zero vector. CalcPlateNodePerpendicular works on inertia_movement_v with vv0,
	// and the 2D distance between its result and the inertia vector is the amount measured.
	script_math.CalcPlateNodePerpendicular(script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v,out v_plus,v_minus,vv0);
	float pl = script_math.CalcLength2d(v_plus,script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v);
	// The divide is skipped when the length is exactly zero, so the rate stays 0.
	if(pl!=0){
		pl /= script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_movement_max;
	}
	script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[0]=pl;
	Vector3 vz;
	// Column 2 is used as it is, without flattening or normalizing, before the same measurement
	// fills rate [2].
	vz.x = m[0,2];
	vz.y = m[1,2];
	vz.z = m[2,2];
	script_math.CalcPlateNodePerpendicular(script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v,out v_plus,v_minus,vz);
	script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_local_slip_power_rate[2]=script_math.CalcLength2d(v_plus,script_game.h_car_race[ctrl_id].shassi_info.inertia_movement_v)/script_game.h_car_race[ctrl_id].shassi_info.inertia_accumulation_movement_max;
}

// ----------------------------------------------
//		イナーシャ(スピン)の回転を付加する
// ----------------------------------------------
public void	H_Car_Race_Inertia_Rot_Set(int ctrl_id, float rot,float rate){
	// The decay rate is replaced, not combined, while the spin amount adds up across calls.
	script_game.h_car_race[ctrl_id].shassi_info.inertia_rot_rate = rate;
	script_game.h_car_race[ctrl_id].shassi_info.inertia_rot += rot;
}

// ----------------------------------------------
//		イナーシャの回転を計算する
// ----------------------------------------------
public void	H_Car_Race_Inertia_Rot_Calc(int ctrl_id){

	// The end flag is cleared first on every call, so it stays true for exactly one call.
	script_game.h_car_race[ctrl_id].shassi_info.spin_end_one_flame_flg = false;
	// The end check uses the value left by the previous decay. Below 0.14 the spin is over, and
	// the one-frame end flag is raised only if spin_flg was still set. Example: rate 0.9 and
	// inertia_rot 0.15 do not end the spin this call, decay to 0.135, and end it on the next.
	if(Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.inertia_rot)<0.14f){
	 if(script_game.h_car_race[ctrl_id].shassi_info.spin_flg){
	 	script_game.h_car_race[ctrl_id].shassi_info.spin_end_one_flame_flg = true;
	 }
	 script_game.h_car_race[ctrl_id].shassi_info.spin_flg = false;
	}

	// 回転を減衰させていく
	script_game.h_car_race[ctrl_id].shassi_info.inertia_rot *= script_game.h_car_race[ctrl_id].shassi_info.inertia_rot_rate;
}
// ----------------------------------------------
//		車体のねじれを計算
// ----------------------------------------------
public void	H_Car_Race_Twist_Calc(int ctrl_id){
// Sets twist from the matrix built by H_Car_Race_Move, so that method must have run this frame.
// The angle is measured at the chassis center n2, between the point 20 units straight up and vec,
// which CalcPlateNodePerpendicular derives from the point 20 units along the body's up column f,
// using n2 and a flattened column 2.
Vector3 p,vec,f,n,n2;
float ang;

// 車のセンターからセンター上空Ｘｍのハイトからカーブしたルート上にあるＷＡＹポイントの角度を求めてねじれとする
// 比較線上に法線方向にあるＷＡＹポイントを角度割り出し

float hight = 20.0f;
	// 比較線上の傾きがなだらかにあるＷＡＹポイントから中心線上比較線下に引いた線の角度を取る
	p.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,3];
	// p is a world-up reference and does not depend on how the body leans.
	p.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,3]+hight;
	p.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,3];
	
	vec.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,1]*hight;
	vec.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,1]*hight;
	vec.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,1]*hight;
	f.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,3]+vec.x;
	f.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,3]+vec.y;
	f.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,3]+vec.z;

	vec.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,0]*hight;
	vec.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,0]*hight;
	vec.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,0]*hight;

	// n keeps only the x and z of column 2, so the reference plane stands upright.
	n.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,2];
	n.y = 0;
	n.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,2];
	n2.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,3];
	n2.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,3];
	n2.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,3];
	script_math.CalcPlateNodePerpendicular( f, out vec, n2,n);
	
	ang = script_math.CalcAngleVector(p,n2,vec);
	
	// The angle has no sign of its own; it is negated when the triangle of n2, vec and n faces the
	// -1 side, so leaning one way gives the opposite sign to leaning the other way.
	if(script_math.CalcTriangle3DWrongSideOutNormal( n2,vec,n )==-1){
	 ang*=-1.0f;
	}
	script_game.h_car_race[ctrl_id].shassi_info.twist = ang;
}
// ----------------------------------------------
//			シャシーをリグッド正規化
// ----------------------------------------------
public void	H_Car_Race_Shassi_Rigid_Normal(int ctrl_id){
int i;
	
	// Three rounds pull each pair of corners back toward its rest length in 2D: both long sides,
	// both short sides, then both diagonals. One round fixes one pair at the cost of the others,
	// so repeating lets the six constraints settle together.
	for( i=0;i<3;i++ ){
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[0], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[1], script_game.h_car_race[ctrl_id].shassi_info.default_length[0] ); 
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[2], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[3], script_game.h_car_race[ctrl_id].shassi_info.default_length[0] );
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[0], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[2], script_game.h_car_race[ctrl_id].shassi_info.default_length[1] ); 
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[1], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[3], script_game.h_car_race[ctrl_id].shassi_info.default_length[1] ); 
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[0], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[3], script_game.h_car_race[ctrl_id].shassi_info.default_length[2] );
	 script_math.CalcNodeEqualization_2_2d( ref script_game.h_car_race[ctrl_id].shassi_info.node_now[1], ref script_game.h_car_race[ctrl_id].shassi_info.node_now[2], script_game.h_car_race[ctrl_id].shassi_info.default_length[2] );
	}
}
// ----------------------------------------------
//		ブレーキのキー入力の処理
// ----------------------------------------------
public void	H_Car_Race_Brake_Quick_Distinction_Calc(int ctrl_id){
	// Tells a quick stamp on the brake from a slow squeeze. Below 0.1 the count resets; between
	// 0.1 and 0.96 it counts the frames spent pressing.
	if( script_game.h_car_race[ctrl_id].engine_info.io_brake_usually_rate < 0.1f ){
	 		script_game.h_car_race[ctrl_id].control_info.brake_quick_frame = 0;
	} else if(script_game.h_car_race[ctrl_id].engine_info.io_brake_usually_rate < 0.96f ){
	  script_game.h_car_race[ctrl_id].control_info.brake_quick_frame++;
	} else if( script_game.h_car_race[ctrl_id].control_info.brake_quick_frame <= 5){ // quick
	 	// Setting the count to 100 blocks any retrigger while the pedal stays down, until the
	 	// input falls below 0.1. A hard brake action starts only above 40 on speed_km_answer.
	 	script_game.h_car_race[ctrl_id].control_info.brake_quick_frame = 100;
	 if(script_game.h_car_race[ctrl_id].shassi_info.speed_km_answer > 40.0f){
	 	script_hd_ez_car_engine.EzCarEngineBrakeHardActionOn(ctrl_id);
	 }
	}
}


// ----------------------------------------------
//		角度計算するお
// ----------------------------------------------
void	H_Slice_Angle_Calc(int ctrl_id){
}
}
