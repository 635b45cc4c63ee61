/*
 * Keeps camera state for each controller in h_camera_info and camera parameters for each car and
 * view in h_car_race_camera_tbl. Each frame, H_Car_Race_Camera_Calc builds p and v for one
 * controller from the chassis data held by GameModeGame. It picks the table row by the car id that
 * HIDEcarRaceUtil returns and by the controller's view_mode. The y of v is traced toward a target
 * at a rate that rises while the tires report a jump, and the spring offsets from control_info are
 * added on top. v is then rebuilt at hit_vp_length from p, and H_Car_Race_Camera_Reflection copies
 * the result into script_game.camera.
 */
using UnityEngine;
using System;

//----------------------------------------------------
// レースカメラデータ構造定義
//----------------------------------------------------
public class hd_car_race_camera : MonoBehaviour
{
	// スクリプトID参照用
	GameModeGame script_game;
	/// <summary>
	/// Filled in Awake, so Calc, Reflection, Info_Get and Sus_Info_Get must not run before Awake
	/// has.
	/// </summary>
	Math script_math;
	HIDEcarRaceUtil script_carRaceUtil;
	hd_ez_car_engine script_hd_ez_car_engine;

	// ジャンプ時のカメラ落下率加算値
	float H_CAMERA_JUMP_FALL_RATE_ADD = 0.06f;
	// カメラ視線距離の基準値
	float CAMERA_VP_LENGTH = 74.77434f;

	// RaceCameraの構造体
	public struct H_CAMERA_INFO
	{
		public Vector3 v;								    // カメラの視線
		public Vector3 p;								    // カメラの注視線
		public float fovy;								    // カメラ画角
		public bool disp_flg;							    // カメラ動作フラグ

		public int dbg_camera_mode;						    // デバック用SW

		public int view_mode;							    // ビュー切り替え時用
		public int view_mode_old;						    // ビュー切り替え時用
		public bool revers_flg;							    // リバースflag

		/// <summary>
		/// The y value carried from frame to frame; it is reset straight to the raw target whenever
		/// view_mode differs from view_mode_old, so a view switch starts from the new height
		/// instead of tracing from the old one.
		/// </summary>
		public float idast_y;							    // カメラの注視軸yのイージング値

		/// <summary>
		/// Added to the 0.6 rate given to CalcTraceIdast1dCalc for idast_y, and floored at 0 when
		/// it is lowered.
		/// </summary>
		public float fall_rate_count;					    // カメラの落下率

		public float dynamics_spring_y_now;				    // カメラのダイナミクス用スプリング軸
		public float dynamics_spring_y_old;				    // カメラのダイナミクス用スプリング軸
		public float dynamics_spring_v;					    // カメラのダイナミクス用スプリング軸x
		public bool dynamics_spring_flg;				    // カメラのダイナミクス用スプリングオンオフ
		public int dynamics_spring_weit_count;			    // カメラのダイナミクス用スプリングウエイトカウント
		public float dynamics_spring_power_rate;			// カメラのダイナミクス用スプリング強さ

		public float settling_spring_y_now;				    // カメラの浮遊感用スプリング軸x
		public float settling_spring_y_old;				    // カメラの浮遊感用スプリング軸x
		public float settling_spring_v;					    // カメラの浮遊感用スプリング軸x
		public bool settling_spring_flg;				    // カメラの浮遊感用スプリングオンオフ
		public int settling_spring_weit_count;			    // カメラの浮遊感用スプリングウエイトカウント

		public bool hit_base_use_flg;					    // 判定ON/OFFフラグ
		public bool hit_wall_use_flg;					    // 判定ON/OFFフラグ

		/// <summary>
		/// The distance from p at which Calc rebuilds v; it starts at CAMERA_VP_LENGTH and is never
		/// left above it by Calc.
		/// </summary>
		public float hit_vp_length;						    // カメラ視線距離
	};
	/// <summary>
	/// One entry per controller, sized by H_CAR_RACE_CTRL.MAX, and every method indexes it directly
	/// with ctrl_id, so ctrl_id must be 0 to MAX-1.
	/// </summary>
	[HideInInspector]
	public H_CAMERA_INFO[] h_camera_info = new H_CAMERA_INFO[(int)GameModeGame.H_CAR_RACE_CTRL.MAX];

	// 車ごと・カメラ視点ごとのパラメータ構造体
	public struct H_CAR_RACE_CAMERA_TBL
	{
		/// <summary>
		/// In Calc, p_add_side scales column 0 of shassi_info.m (kept in v_front) and p_add_front
		/// scales column 2 (kept in v_side).
		/// </summary>
		public float p_add_side;
		public float p_add_front;
		public float p_hight;
		public float v_hight;
		public float length;
		public float fov;
		public float rot_interpolat_rate;

		public float rearview_mirror_p_add_side;
		public float rearview_mirror_p_add_front;
		public float rearview_mirror_p_add_hight;

		/// <summary>
		/// Read only from column 0 by H_Car_Race_Sus_Info_Get, whatever the view mode.
		/// </summary>
		public float suspension_spring_length;				// サスペンション長
		public float suspension_spring_equ_rate;			// サスペンション均衡軸
		public float suspension_attenuation_rate;			// サスペンション減衰率
		public float suspension_tension_rate;				// サスペンション張力率
		public float suspension_limit_max;					// サスペンション均衡値
		public float suspension_limit_min;					// サスペンション減衰力
	};
	// カメラデータ
	public H_CAR_RACE_CAMERA_TBL[,] h_car_race_camera_tbl = new H_CAR_RACE_CAMERA_TBL[17, 3];

	// カメラ位置の調整値
	float camera_dbg_length = 25.0f;
	/// <summary>
	/// These apply to every car and view: camera_dbg_length lengthens only the horizontal vector
	/// revers, camera_dbg_p_hight raises p.y and camera_dbg_v_hight raises the target y of v.
	/// </summary>
	float camera_dbg_p_hight = 11.0f;
	float camera_dbg_v_hight = 16.0f;


	//============================================================================
	/*!
	@brief		読込制御(Awake)
	*/
	//============================================================================
	void Awake()
	{
		// SBのスクリプトの取得
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		// The three helpers are taken from the main camera's object, so that object must carry
		// Math, HIDEcarRaceUtil and hd_ez_car_engine components.
		script_math = Camera.mainCamera.GetComponent<Math>();
		script_carRaceUtil = Camera.mainCamera.GetComponent<HIDEcarRaceUtil>();
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
	}


	// カメラの数値の初期化
	public void H_Car_Race_Camera_Init()
	{
		// Resets every controller entry, but leaves p, v, fovy and dbg_camera_mode as they were;
		// view_mode_old -1 differs from the view_mode 0 set here, so the first Calc resets
		// idast_y.
		int i;

		for (i = 0; i < (int)GameModeGame.H_CAR_RACE_CTRL.MAX; i++)
		{
			h_camera_info[i].view_mode = 0;
			h_camera_info[i].disp_flg = false;
			h_camera_info[i].view_mode_old = -1;
			h_camera_info[i].revers_flg = false;
			h_camera_info[i].idast_y = 0.0f;

			h_camera_info[i].fall_rate_count = 0.0f;

			h_camera_info[i].dynamics_spring_y_now = 0.0f;
			h_camera_info[i].dynamics_spring_y_old = 0.0f;
			h_camera_info[i].dynamics_spring_v = 0.0f;
			h_camera_info[i].dynamics_spring_flg = false;
			h_camera_info[i].dynamics_spring_weit_count = 0;
			h_camera_info[i].dynamics_spring_power_rate = 0.0f;

			h_camera_info[i].settling_spring_y_now = 0.0f;
			h_camera_info[i].settling_spring_y_old = 0.0f;
			h_camera_info[i].settling_spring_v = 0.0f;
			h_camera_info[i].settling_spring_flg = false;
			h_camera_info[i].settling_spring_weit_count = 0;

			h_camera_info[i].hit_base_use_flg = false;
			h_camera_info[i].hit_wall_use_flg = false;

			// The distance starts at its full length and is lowered only from outside this class.
			h_camera_info[i].hit_vp_length = CAMERA_VP_LENGTH;

		}
	}

	// カメラのスプリングの初期化（コース切替え時用）
	public void H_Car_Race_Camera_Spring_Init()
	{
		// The loop runs for i = 0 only, and the wait counts and power rate are not cleared, so
		// other controllers keep all their spring state.
		int i;

		for (i = 0; i < 1; i++)
		{
			h_camera_info[i].dynamics_spring_y_now = 0.0f;
			h_camera_info[i].dynamics_spring_y_old = 0.0f;
			h_camera_info[i].dynamics_spring_v = 0.0f;
			h_camera_info[i].dynamics_spring_flg = false;

			h_camera_info[i].settling_spring_y_now = 0.0f;
			h_camera_info[i].settling_spring_y_old = 0.0f;
			h_camera_info[i].settling_spring_v = 0.0f;
			h_camera_info[i].settling_spring_flg = false;
		}
	}

	// ダイナミクス挙動スプリングの始動
	public void H_Calc_Dynamics_Spring_On(int ctrl_id, float power_rate)
	{
		h_camera_info[ctrl_id].dynamics_spring_flg = true;
		h_camera_info[ctrl_id].dynamics_spring_power_rate = power_rate;
	}

	// 浮遊感挙動スプリングの始動
	public void H_Calc_Settling_Spring_On(int ctrl_id)
	{
		h_camera_info[ctrl_id].settling_spring_flg = true;
	}

	/// <summary>
	/// The value becomes the table column on the next Info_Get, so it must be 0 to 2; when it
	/// changes, Calc sees view_mode_old differ and resets idast_y.
	/// </summary>
	public void H_Car_Race_Camera_View_Mode_Set(int ctrl_id, int view_mode)
	{
		h_camera_info[ctrl_id].view_mode = view_mode;
	}

	int H_Car_Race_Camera_View_Mode_Get(int ctrl_id)
	{
		return (h_camera_info[ctrl_id].view_mode);
	}

	// 全カメラ共通のカメラパラメータを取得
	public void H_Car_Race_Camera_Info_Get(
		int ctrl_id,
		out float p_add_side,
		out float p_add_front,
		out float p_hight,
		out float v_hight,
		out float length,
		out float fov,
		out float rot_interpolat_rate)
	{
		int n;
		int m;
		// n picks one of the 17 rows and m one of the 3 columns, so a car id outside 0 to 16 or a
		// view mode outside 0 to 2 throws IndexOutOfRangeException.
		n = script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(ctrl_id);					// どの車か取得
		m = H_Car_Race_Camera_View_Mode_Get(ctrl_id);						// どの視点か取得

		p_add_side = h_car_race_camera_tbl[n, m].p_add_side;
		p_add_front = h_car_race_camera_tbl[n, m].p_add_front;
		p_hight = h_car_race_camera_tbl[n, m].p_hight;
		v_hight = h_car_race_camera_tbl[n, m].v_hight;
		length = h_car_race_camera_tbl[n, m].length;
		fov = h_car_race_camera_tbl[n, m].fov;
		rot_interpolat_rate = h_car_race_camera_tbl[n, m].rot_interpolat_rate;
	}

	// カメラ切り替え。名前の通り。
	public void H_Car_Race_Camera_Change(int ctrl_id)
	{
		// With view_mode_old at -1, the next Calc treats the view as new and sets idast_y to the
		// current target instead of tracing toward it.
		h_camera_info[ctrl_id].view_mode_old = -1;
	}

	// サスペンション補正の数値を取得
	public void H_Car_Race_Sus_Info_Get(
		int ctrl_id,
		out float length,
		out float equ_rate,
		out float attenuation_rate,
		out float tension_rate,
		out float limit_max,
		out float limit_min)
	{
		int id;
		// どの車か取得
		id = script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(ctrl_id);
		// どの視点でも変わらないが、コースによって変わるので取得
		length = h_car_race_camera_tbl[id, 0].suspension_spring_length;
		equ_rate = h_car_race_camera_tbl[id, 0].suspension_spring_equ_rate;
		attenuation_rate = h_car_race_camera_tbl[id, 0].suspension_attenuation_rate;
		tension_rate = h_car_race_camera_tbl[id, 0].suspension_tension_rate;
		limit_max = h_car_race_camera_tbl[id, 0].suspension_limit_max;
		limit_min = h_car_race_camera_tbl[id, 0].suspension_limit_min;
	}

	// カメラ動作フラグ
	public void H_Car_Race_Camera_On(int ctrl_id)
	{
		h_camera_info[ctrl_id].disp_flg = true;
	}
	public void H_Car_Race_Camera_Off(int ctrl_id)
	{
		h_camera_info[ctrl_id].disp_flg = false;
	}

	//================================================================================================
	// リバースカメラ用関数
	//================================================================================================
	// リバースオン
	public void H_Car_Race_Camera_Revers_On(int ctrl_id)
	{
		h_camera_info[ctrl_id].revers_flg = true;
	}
	// リバースオフ
	public void H_Car_Race_Camera_Revers_Off(int ctrl_id)
	{
		h_camera_info[ctrl_id].revers_flg = false;
	}
	// リバースon/off取得
	public bool H_Car_Race_Camera_Revers_Get(int ctrl_id)
	{
		return (h_camera_info[ctrl_id].revers_flg);
	}

	//=============================================================================
	//運転カメラ関数
	//=============================================================================
	// カメラのメインコール関数
	public void H_Car_Race_Camera_Calc(int ctrl_id)
	{
		float p_add_side;
		float p_add_front;
		float p_hight;
		float v_hight;
		float length;
		float fov;
		float rot_interpolat_rate;

		// カメラの動作フラグチェック
		if (h_camera_info[ctrl_id].disp_flg != true)
		{
			// While the camera is off, view_mode_old stays at -1, so the first Calc after
			// H_Car_Race_Camera_On resets idast_y; p, v and script_game.camera are left untouched.
			h_camera_info[ctrl_id].view_mode_old = -1;
			return;
		}

		// カメラパラメーターを取得(共通)
		H_Car_Race_Camera_Info_Get(ctrl_id,
			out p_add_side, out p_add_front, out p_hight, out v_hight, out length, out fov, out rot_interpolat_rate);

		//------------------------------------------------------------------------------------------
		// 注視点と視線をの合成ベクトルを求めて、それぞれの初期値を設定
		//------------------------------------------------------------------------------------------
		// カメラの前後
		Vector3 v_front;
		Vector3 v_side;
		// The sum of v_front and v_side later shifts both p and v by the same amount in x and z.
		v_front.x = script_game.h_car_race[ctrl_id].shassi_info.m[0, 0] * p_add_side;
		v_front.y = script_game.h_car_race[ctrl_id].shassi_info.m[1, 0] * p_add_side;
		v_front.z = script_game.h_car_race[ctrl_id].shassi_info.m[2, 0] * p_add_side;
		// カメラの横方向
		v_side.x = script_game.h_car_race[ctrl_id].shassi_info.m[0, 2] * p_add_front;
		v_side.y = script_game.h_car_race[ctrl_id].shassi_info.m[1, 2] * p_add_front;
		v_side.z = script_game.h_car_race[ctrl_id].shassi_info.m[2, 2] * p_add_front;
		// 注視点の計算
		Vector3 p;	// 注視点
		// p's x and z sit at the midpoint of node_now[0] and node_now[1] plus that shift; for
		// example, nodes at x 10 and 20 with no shift give p.x 15. Its y starts from center.y
		// rather than from the nodes.
		p.x = ((script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x) * 0.5f) + (v_front.x + v_side.x);
		p.y = script_game.h_car_race[ctrl_id].shassi_info.center.y + (v_front[1] + v_side[1]) + p_hight + camera_dbg_p_hight;
		p.z = ((script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z) * 0.5f) + (v_front.z + v_side.z);
		// 注視点の要素確定
		h_camera_info[ctrl_id].p = script_game.camera[ctrl_id].p = p;

		//--------------------------------------------------------------------------------------------
		// 視線の上下
		//--------------------------------------------------------------------------------------------

		//------------------------------
		// 定常状態の挙動
		//------------------------------
		// ベクトルの初期化
		Vector3 no_reverse;							// リバース無しベクトル
		Vector3 revers;								// リバースベクトル
		// The zero vector is handed to CalcRot360 together with revers.
		no_reverse.x = 0.0f;						// ベクトルのクリア
		no_reverse.y = 0.0f;
		no_reverse.z = 0.0f;
		// リバースベクトルの算出
		revers.x = script_game.h_car_race[ctrl_id].shassi_info.camera_nml.x * (length + camera_dbg_length);
		revers.y = 0.0f;
		revers.z = script_game.h_car_race[ctrl_id].shassi_info.camera_nml.z * (length + camera_dbg_length);

		//------------------
		// カメラの回転
		//------------------
		float steering_rate;				// ステア効果補間率
		// The speed from EzCarEngineKmGet is mapped with the arguments 100 and 1 and then clamped
		// to 0 to 1, so rot below never exceeds io_steer_rate times 5 in size.
		steering_rate = script_math.CalcReducedScaleChangeNoLimit(100.0f, 1.0f, script_hd_ez_car_engine.EzCarEngineKmGet(ctrl_id));

		if (steering_rate < 0.0f)
		{
			steering_rate = 0.0f;
		}
		else if (steering_rate > 1.0f)
		{
			steering_rate = 1.0f;
		}
		float rot;		// 補間回転
		// rot is handed with 0.140 to CalcTraceIdast1dCalc, and the result replaces
		// camera_to_steering_rot_interpolation; for example, io_steer_rate 0.4 at a clamped rate
		// of 1 gives a rot of 2.
		rot = script_game.h_car_race[ctrl_id].engine_info.io_steer_rate * 5.0f * steering_rate;

		float rot_answer;				// カメラ回転の答え
		float k_rate;					// カメラ補正率
		rot_answer = 0.0f;

		// カメラ逆スピン回転補間.
		script_game.h_car_race[ctrl_id].shassi_info.camera_rot_inverse_spin += 
			script_game.h_car_race[ctrl_id].shassi_info.inertia_rot * 2.2f;

		// カメラのステアリング回転補間を行う.
		script_game.h_car_race[ctrl_id].shassi_info.camera_to_steering_rot_interpolation = 
			script_math.CalcTraceIdast1dCalc
			(script_game.h_car_race[ctrl_id].shassi_info.camera_to_steering_rot_interpolation,
			rot,
			0.140f);

		// リープ中はカメラ補間率を落とす.
		if (Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.inertia_rot) < 3.0f)
		{
			// k_rate is 0.12 while the absolute value of inertia_rot is below 3 and 0.001
			// otherwise; CalcNearRotGet receives it with camera_rot_inverse_spin, which has just
			// been raised by inertia_rot times 2.2, and writes camera_rot_inverse_spin back
			// through its out parameter.
			k_rate = 0.12f;
		}
		else
		{
			k_rate = 0.001f;
		}
		// カメラの回転を求める.
		script_math.CalcNearRotGet(rot_answer, script_game.h_car_race[ctrl_id].shassi_info.camera_rot_inverse_spin, k_rate,
			out rot_answer, out script_game.h_car_race[ctrl_id].shassi_info.camera_rot_inverse_spin);

		// 上記角度を加算する.
		float calc_new_rot = 90.0f + script_game.h_car_race[ctrl_id].shassi_info.camera_to_steering_rot_interpolation - script_game.h_car_race[ctrl_id].shassi_info.camera_rot_inverse_spin;

		// カメラの横向き用
		Vector3 calc_new;
		// ベクトル差を計算
		script_math.CalcRot360(no_reverse, revers, calc_new_rot - (script_game.h_car_race[ctrl_id].shassi_info.rot - script_game.h_car_race[ctrl_id].shassi_info.rot_answer), out calc_new);


		//---------------------------------------------------------------------------
		// 視線の計算
		//---------------------------------------------------------------------------
		//視線代入用Ｘ
		float v_x;
		// カメラの深さ方向のＸを計算
		v_x = ((script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x) * 0.5f) + (v_front.x + v_side.x) + calc_new.x;
		// カメラの視線ベクトル確定
		h_camera_info[ctrl_id].v.x = script_game.camera[ctrl_id].v.x = v_x;

		//視線代入用Ｚ
		float v_z;
		// カメラの深さ方向のＺを計算
		v_z = ((script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z) * 0.5f) + (v_front.z + v_side.z) + calc_new.z;
		// カメラの視線ベクトル確定
		h_camera_info[ctrl_id].v.z = script_game.camera[ctrl_id].v.z = v_z;

		//視線代入用Ｙ
		float v_y;
		// カメラの上下方向のＹを計算
		v_y = script_game.h_car_race[ctrl_id].shassi_info.center.y + (v_front.y + v_side.y) + ((script_game.h_car_race[ctrl_id].shassi_info.camera_nml.y * length) + v_hight + camera_dbg_v_hight);

		// モード違いによるリセット 
		if (h_camera_info[ctrl_id].view_mode_old != h_camera_info[ctrl_id].view_mode)
		{
			// On a view change, view_mode_old catches up and idast_y is set to v_y, so the tracing
			// step below starts at the target; the first Calc after Init lands here.
			h_camera_info[ctrl_id].view_mode_old = h_camera_info[ctrl_id].view_mode;
			h_camera_info[ctrl_id].idast_y = v_y;
		}

		//--------------------------
		//ジャンプ落下補正
		//--------------------------
		// Ｙ位置に
		h_camera_info[ctrl_id].idast_y = script_math.CalcTraceIdast1dCalc(h_camera_info[ctrl_id].idast_y, v_y, (0.6f + h_camera_info[ctrl_id].fall_rate_count));

		// ジャンプ補正
		if (script_game.h_car_race[ctrl_id].tiya_info.jump_flg == true)
		{
			// ジャンプフラグが立ってる時はカメラ落下補正カウンタを足す
			h_camera_info[ctrl_id].fall_rate_count += H_CAMERA_JUMP_FALL_RATE_ADD;
		}
		else
		{
			// 空中ジャンプしていない立ったら徐々に元に戻す
			h_camera_info[ctrl_id].fall_rate_count -= H_CAMERA_JUMP_FALL_RATE_ADD;
			// The count rises by H_CAMERA_JUMP_FALL_RATE_ADD on each frame that jump_flg is set
			// and falls by the same amount otherwise. The tracing step above has already run, so
			// the new value first affects the next frame; for example, three jumping frames give a
			// rate of 0.78.
			if (h_camera_info[ctrl_id].fall_rate_count < 0.0f)
			{
				h_camera_info[ctrl_id].fall_rate_count = 0.0f;
			}
		}
		//===============================
		//スプリング系カメラ補正
		//===============================
		// カメラY値にスプリング補正-入力
		h_camera_info[ctrl_id].v.y = h_camera_info[ctrl_id].idast_y += script_game.h_car_race[ctrl_id].control_info.camera_action_y;

		// カメラY値にスプリング補正-出力
		h_camera_info[ctrl_id].v.y = h_camera_info[ctrl_id].idast_y += script_game.h_car_race[ctrl_id].control_info.camera_settling_action_y;

		//===============================================================================================
		// カメラ注視軸Y軸の制御
		//===============================================================================================
		// カメラ視線座標X軸位置の制御
		// カメラ位置と視線ベクトルから視線方向ベクトルを求める
		Vector3 line_direction;
		// The spring offsets were added into idast_y itself, so they carry into the next frame's
		// starting value. v.x and v.z still hold the values computed above, and v.y holds idast_y;
		// line_direction is taken from p and this v, and v is then rebuilt as p plus
		// line_direction times hit_vp_length.
		line_direction = script_math.CalcLineDirection(h_camera_info[ctrl_id].p, h_camera_info[ctrl_id].v);

		//　選別開始
		h_camera_info[ctrl_id].v.x = h_camera_info[ctrl_id].p.x + (line_direction.x * h_camera_info[ctrl_id].hit_vp_length);
		h_camera_info[ctrl_id].v.y = h_camera_info[ctrl_id].p.y + (line_direction.y * h_camera_info[ctrl_id].hit_vp_length);
		h_camera_info[ctrl_id].v.z = h_camera_info[ctrl_id].p.z + (line_direction.z * h_camera_info[ctrl_id].hit_vp_length);

		// カメラ視線座標X軸位置戻し制御
		if (h_camera_info[ctrl_id].hit_vp_length < CAMERA_VP_LENGTH)
		{
			// The distance grows back by 0.8 per call and the clamp below keeps it from
			// overshooting; for example, 74.5 would become 75.3 and is cut to CAMERA_VP_LENGTH.
			h_camera_info[ctrl_id].hit_vp_length += 0.8f;
		}
		// ***** 20150506 追加 ******
		// hit_vp_lengthが75を超えないように修正データが999になる現象の解決
		if (h_camera_info[ctrl_id].hit_vp_length > CAMERA_VP_LENGTH)
		{
			h_camera_info[ctrl_id].hit_vp_length = CAMERA_VP_LENGTH;
		}
		// 弧度法に変更
		h_camera_info[ctrl_id].fovy = Mathf.Deg2Rad * fov;
		// カメラ反映処理
		H_Car_Race_Camera_Reflection(ctrl_id);
	}

	// カメラの反映処理
	public void H_Car_Race_Camera_Reflection(int ctrl_id)
	{
		float p_add_side;
		float p_add_front;
		float p_hight;
		float v_hight;
		float length;
		float fov;
		float rot_interpolat_rate;

		// カメラを取得
		H_Car_Race_Camera_Info_Get(ctrl_id,
																out p_add_side, out p_add_front, out p_hight, out v_hight, out length, out fov, out rot_interpolat_rate);
		///////////////////////////////////////////////////////////////////////////////////////////
		// カメラ反映処理
		///////////////////////////////////////////////////////////////////////////////////////////
		script_game.camera[ctrl_id].fovy = h_camera_info[ctrl_id].fovy;
		// Calc already wrote p, and the earlier v.x and v.z, into script_game.camera. This copy
		// replaces v with the final value from the hit_vp_length step and supplies v.y and fovy,
		// which reach script_game.camera only here.
		script_game.camera[ctrl_id].v[0] = h_camera_info[ctrl_id].v[0];
		script_game.camera[ctrl_id].v[1] = h_camera_info[ctrl_id].v[1];
		script_game.camera[ctrl_id].v[2] = h_camera_info[ctrl_id].v[2];
		script_game.camera[ctrl_id].p[0] = h_camera_info[ctrl_id].p[0];
		script_game.camera[ctrl_id].p[1] = h_camera_info[ctrl_id].p[1];
		script_game.camera[ctrl_id].p[2] = h_camera_info[ctrl_id].p[2];
	}

	//================================================================================================
	// デバック用
	//================================================================================================
	// デバック用カメラ情報変数の初期化
	public void H_Dbg_Camera_Info_Init()
	{
		// Only entry 0 has dbg_camera_mode cleared, and H_Car_Race_Camera_Init does not touch this
		// field.
		int i;
		for (i = 0; i < 1; i++ )
		{
			h_camera_info[i].dbg_camera_mode = 0;
		}
	}



	//================================================================================================
	// 当たり判定
	//================================================================================================
	// ベース判定ON
	public void H_Camera_Base_Hit_Flg_On(int ctrl_id)
	{
		h_camera_info[ctrl_id].hit_base_use_flg = true;
	}
	// ベース判定OFF
	public void H_Camera_Base_Hit_Flg_Off(int ctrl_id)
	{
		h_camera_info[ctrl_id].hit_base_use_flg = false;
	}
	// ベース判定取得
	public bool H_Camera_Base_Hit_Flg_Get(int ctrl_id)
	{
		return (h_camera_info[ctrl_id].hit_base_use_flg);
	}
	// 壁判定ON
	public void H_Camera_Wall_Hit_Flg_On(int ctrl_id)
	{
		h_camera_info[ctrl_id].hit_wall_use_flg = true;
	}
	// 壁判定OFF
	public void H_Camera_Wall_Hit_Flg_Off(int ctrl_id)
	{
		h_camera_info[ctrl_id].hit_wall_use_flg = false;
	}
	// 壁判定取得
	public bool H_Camera_Wall_Hit_Flg_Get(int ctrl_id)
	{
		return (h_camera_info[ctrl_id].hit_wall_use_flg);
	}
}
