/*
 * Runs one play session: Awake caches components and allocates per-car arrays, and the Calc
 * coroutine builds the stage, car and poteto pickups, loops once per frame, then tears down and
 * switches Main to RANKING. Each pass reads car 0's state from h_car_race to score pickups, lay
 * skid marks, steer from device tilt and place the body, tires and break parts, calling
 * EzCarEngineMove1, Move2 and Move3 in that order. BreakPartsFlgOn and BreakPartsCalc release
 * parts one at a time; passing the last part retires the car, and retirement or time over ends the
 * loop after the game-over display and a fade.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// All session state lives in fields because Calc, Init and the helper methods share it across
/// frames. Awake has to run before Calc, since Calc and Init read the cached script references and
/// the arrays that Awake allocates.
/// </summary>
public class GameModeGame : MonoBehaviour
{
    /// <summary>
    /// Set once the wrong-way release has been requested. While it is true, BreakPartsFlgOn ignores
    /// every call, including the timed single-part requests. Calc clears it when a session starts.
    /// </summary>
    private bool gyaku_break_once_flg;
    /// <summary>
    /// Becomes true the first time car 0 is seen with x above 800 inside the band checked in Calc.
    /// From then on, the x &gt; 292 wrong-way test is skipped for the rest of the session.
    /// </summary>
    private bool gyaku_break_ok_flg;

    /// <summary>
    /// Multiplies the width, the wheelbase and the three wall-box sizes in H_Car_Init before they
    /// reach EzCarEngineChassiInfoSet. At the default of 1, the table values pass through
    /// unchanged.
    /// </summary>
    public float UNITY_SCALE = 1f;

    /// <summary>
    /// Indexes break_flg, break_once_flg and obj_parts. BreakPartsCalc releases parts in
    /// declaration order, from BANZU_UP at 0 to HANNBAGU at 11, and MAX (12) sizes the three
    /// arrays.
    /// </summary>
    public enum DEF_BREAK_PARTS
    {
        BANZU_UP = 0,//バンバーUP
        RETASU_1,//レタス_1
        RETASU_2,//レタス_2
        RETASU_3,//レタス_3
        RETASU_4,//レタス_4
        TOMATO_1,//トマト_1
        TOMATO_2,//トマト_2
        PIKURUSU_1,//ピクルス_1
        PIKURUSU_2,//ピクルス_2
        PIKURUSU_3,//ピクルス_3
        CHIZU,//チーズ
        HANNBAGU,//ハンバグ
        MAX
    }

    /// <summary>
    /// break_flg marks a part as released. break_once_flg limits the launch in Calc to the first
    /// frame after release.
    /// </summary>
    private bool[] break_flg = new bool[(int)GameModeGame.DEF_BREAK_PARTS.MAX];
    private bool[] break_once_flg = new bool[(int)GameModeGame.DEF_BREAK_PARTS.MAX];
    /// <summary>
    /// Filled in Init with children of car_body[0]. Each slot's child name is the one Calc later
    /// passes to CarBreakPush for that slot.
    /// </summary>
    private GameObject[] obj_parts = new GameObject[(int)GameModeGame.DEF_BREAK_PARTS.MAX];
    /// <summary>
    /// break_parts_flg is true while a release sequence runs. break_parts_count is the index of the
    /// part the current step releases, and it carries over between sequences, so parts keep leaving
    /// in enum order across separate requests.
    /// </summary>
    private bool break_parts_flg;
    private int break_parts_count;
    /// <summary>
    /// break_parts_wait_flame counts frames within one step, and the step ends once it passes
    /// break_parts_wait_flame_max. break_parts_kazu is the number of steps requested and
    /// break_parts_kazu_count the steps already done.
    /// </summary>
    private int break_parts_wait_flame;
    private int break_parts_wait_flame_max;
    private int break_parts_kazu;
    private int break_parts_kazu_count;

    /// <summary>
    /// test_spring_y is the lift added to each attached part's height. test_spring_p is the
    /// per-frame fall amount, and test_spring_power is the next launch amount: TestSpringOn sets it
    /// negative, and Calc keeps 95% of it at each landing.
    /// </summary>
    public float test_spring_y;
    private float test_spring_p;
    private float test_spring_power;

    /// <summary>
    /// Seconds since retire_flg was set. Once it passes 1.8, Calc starts game over and forces full
    /// braking.
    /// </summary>
    public float retire_time;

    /// <summary>
    /// Each flag keeps its score popup growing while the matching time runs up to 0.25 s.
    /// PotetoCalc sets the flag and zeroes the time on a pickup.
    /// </summary>
    private bool poteto_10_disp_flg;
    private float poteto_10_disp_time;
    private bool poteto_30_disp_flg;
    private float poteto_30_disp_time;

    /// <summary>
    /// dart_time sums the seconds test_spring_y spends above 0.02 and is not cleared on landing, so
    /// short bounces add up toward the 5 s single-part release. retire_flg is set by BreakPartsCalc
    /// after the last part and makes Calc advance retire_time.
    /// </summary>
    private float dart_time;
    private bool retire_flg;

    /// <summary>
    /// MAX fixes poteto_tbl at 86 entries, the count PotetoInit fills by index 0 to 85.
    /// </summary>
    public enum DEF_POTETO_TBL
    {
        MAX = 86
    }
    /// <summary>
    /// One pickup entry. big_flg selects the 30-point kind, and disp_flg stays true until the
    /// pickup is taken, after which PotetoCalc skips the entry.
    /// </summary>
    public struct POTETO_TBL
    {
        public Vector3 v;
        public bool big_flg;
        public GameObject obj;
        public bool disp_flg;
    }
    /// <summary>
    /// Filled by PotetoInit and scanned in full by PotetoCalc on every loop pass.
    /// </summary>
    public POTETO_TBL[] poteto_tbl = new POTETO_TBL[(int)DEF_POTETO_TBL.MAX];

    /// <summary>
    /// Running total, reset to 0 when Calc starts and raised by 10 or 30 per pickup. PotetoInit
    /// marks 76 small and 10 big entries, so the most one session can reach is 76 * 10 + 10 * 30 =
    /// 1060.
    /// </summary>
    public int score;

    private float time_over_time;

    /// <summary>
    /// Each value is a distinct single bit from 1 to 128, so several can be combined with | and
    /// tested one at a time with &amp;.
    /// </summary>
    public enum H_BIT
    {
        H_1 = 0x01,
        H_2 = 0x02,
        H_3 = 0x04,
        H_4 = 0x08,
        H_5 = 0x10,
        H_6 = 0x20,
        H_7 = 0x40,
        H_8 = 0x80,
    }

    public enum H_CAR_RACE_RUNNING_CAR_CTRL
    {
        MAX = 32,
    }

    public enum H_CAR_RACE_CAMERA_AND_SUSPENSION_TABLE
    {
        MAX = 15,
    }

    /// <summary>
    /// MAX of 1 makes every per-car loop in this class handle only car 0, even though h_car_race
    /// and camera hold H_CAR_RACE_CTRL.MAX (32) entries.
    /// </summary>
    public enum H_CAR_RACE_CTRL_CAR
    {
        H_CAR_RACE_ID_CAR_1 = 0,
        MAX = 1,
    }

    /// <summary>
    /// Init stores F for every car on stage 0 and G on stage 1. Init creates a car body only for G,
    /// and Calc updates the chassis and parts only when the id is not F.
    /// </summary>
    public enum H_CAR_RACE_UTIL_GAME_TITLE_ID
    {
        F = 0,
        G = 1,
    }


    public enum H_REPLAY_RECORD_MODE
    {
        OFF = 0,
        PLAY,
        RECORD,
    }

    public enum H_PATH_TYPE
    {
        REGULAR = 0,
        OPPOSITE_1,
        OPPOSITE_2,
        MAX,
    }

    public enum H_GEAR_CHANGE_TYPE
    {
        AT = 0,
        MT,
    }

    /// <summary>
    /// MAX sizes gear_tbl and gear_max_speed_tbl for every car in Awake.
    /// </summary>
    public enum H_CAR_ENGINE_GEAR
    {
        MAX = 5,
    }
    public float H_CAR_ENGINE_CLUTCH_RESISTANCE_COEFFICIENT_KM = 0.23004f; //クラッチ抵抗係数[km]
    public float H_CAR_ENGINE_E_BRAKE_RESISTANCE_COEFFICIENT_KM = 0.23004f; //イーブレーキ抵抗係数[km]

    /// <summary>
    /// MAX sizes torque_curve_tbl for every car in Awake.
    /// </summary>
    public enum H_CAR_ENGINE_TORQUE_CURVE_TBL
    {
        MAX = 17,
    }

    public struct H_GL_INPUT
    {
        public float steer;
        public float accel;
        public float brake;
        public int shift;
    }

    public struct H_GL_GAME_IO
    {
        public GameModeGame.H_GL_INPUT input;
    }


    /// <summary>
    /// Per-car chassis state. Its array fields stay null until Awake allocates them. This class
    /// fills default_diff_node, width and wheelbase through EzCarEngineChassiInfoSet and reads
    /// node_now for skid marks, rot and rot_step for the Test object and the front tires, center
    /// and center_old in CarBreakPush, and speed_km_max_rate in TestSpringOn.
    /// </summary>
    public struct H_SHASSI_INFO
    {
        public Vector3[] default_diff_node;					// 中心からの差分位置[タイヤの数]
        public int ctrl_id;									// コントロールのid(コントロールマネージャーの添え字だと思えばいい)　
        public float hit_wall_box_w;						// 壁当たり四角の幅
        public float hit_wall_box_hf;						// 壁当たり四角の高さ(前)
        public float hit_wall_box_hb;						// 壁当たり四角の高さ(後)
        public float[] default_length;						// 中心から左右のタイヤ迄の長さ[タイヤの数]

        public float width;                                 // 車幅
        public float wheelbase;                             // ホイールベース[長さ]

        public Vector3[] gravity_diff_node;					// 重力用 中心からの差分位置[タイヤの数]
        public Vector3 pos_now;								// 正味の位置
        public Vector3 pos_old;								// 正味の位置過去
        public Vector3[] node_now;							// 4つの位置[今]
        public Vector3[] node_old;							// 4つの位置[過去]
        public Vector3[] node_old_2;						// 4つの位置[2つ前]
        public Vector3[] node_old2;							// 4つの位置[v反映前]
        public Vector3[] node_hit_wall;						// 壁システムの当たり判定計算等で使用する座標
        public Vector3[] node_hit_wall_old;					// 壁システムの当たり判定計算等で使用する座標[過去]
        public Vector3[] node_hit_car_now;					// 車との当たり判定計算等で使用する座標
        public Vector3[] node_hit_car_old;					// 車との当たり判定計算等で使用する座標[過去]
        public float connection_length;						// 車との連結距離
        public Vector3 center;								// 車の重心
        public Vector3 center_old;							// 車の重心[過去]
        public Vector3 average_nml;							// 全体の法線を求める時に使用する座標

        //影関連
        public Vector3[] shadow_node;						// 影を描画する為の4つの位置
        public Vector3[] grounding_node;                    // 4つの位置[今]

        public float shadow_side_length;					// 影の横の長さ(左右)
        public float shadow_front_length;					// 影の縦の長さ(前)
        public float shadow_rear_length;					// 影の縦の長さ(後)

        public float speed_length;							// スピードの長さ
        public float speed_length_answer;					// 目標の力
        public float speed_length_rubber_band;				// ラバーバンドが掛ける長さ
        public float rubber_band_interpolat;				// ラバーバンド補間
        public float rubber_band_rate;						// ラバーバンドの係数
        public float speed_length_nitro_boost;				// ニトロブーストが掛ける長さ
        public float nitro_boost_interpolat;				// ニトロブースト補間
        public float nitro_boost_rate;						// ニトロブーストの係数
        public bool car_wall_hit_use_front_flg_boost;		// 前車と壁に当たっている時、ブーストを掛ける
        public bool car_wall_hit_use_back_flg_boost;		// 後車と壁に当たっている時、ブーストを掛ける
        public float speed_km_max_rate;						// 何%の力が出ているかのKM
        public float speed_km_gear_rate;					// ギアによるスピード変化
        public float speed_km_answer;						// 目標のスピード
        public float minimum_turning_frame_radius;			// 旋回半径[フレーム属性]
        public float gravity;								// 重力
        public float gravity_rate;							// 重力の細かい補間
        public float gravity_rate_old;						// 重力の細かい補間の過去
        public float gravity_rate_step;						// 重力の細かい補間の変化量
        public float rot_step;
        public float rot;
        public float rot_answer;

        public Vector3 handle_next_pos;						// ハンドルを切られる方の中心阿智
        public Vector3 slip_next_pos;						// タイヤがスリップする時の中心位置
        public float slip_angle;							// スリップ角度
        public int slip_angle_sign;
        public float slip_angle_rate;						// スリップ角度
        public float slip_angle_rate_sign_here;				// slip_angle_rate+ハンドル角度のサインそのまま
        public Vector3 camera_nml;							// カメラの法線
        public float camera_complement_y;					// カメラのy座標の補完
        public float camera_rot_inverse_spin;				// カメラで使用 スピン時逆スピン
        public float camera_p_rate;							// カメラの上下
        public float camera_p_interpolat;					// カメラの上下の滑らかさ
        public bool spin_flg;								// スピンフラグ
        public bool spin_end_one_flame_flg;					// スピンエンドフラグ
        public float camera_to_steering_rot_interpolation;	// カメラと車の回転角度の補間

        public float base_time;

        public Matrix4x4 m;									// [回転]記録用の行列

        public float inertia_movement_rate;					// 移動慣性係数
        public Vector3 inertia_movement_v;					// 移動慣性
        public float inertia_accumulation_movement_max;		// 移動慣性累積移動力最大値

        public Vector3 inertia_accumulation_local_slip_power;// 移動慣性累積移動力を縦と横に分解
        public Vector3 inertia_accumulation_local_slip_power_rate;// 移動慣性累積移動力率を縦と横に分解

        public float inertia_rot_rate;						// 回転慣性係数
        public float inertia_rot;							// 回転慣性

        public float slope_front_inertia;					// 坂の移動慣性
        public float slope_front_resistance_rate;			// 坂を下る時の抵抗
        public float slope_front_decline_rate;				// 坂を下る割合
        public float slope_front_accel_false_resistance_rate;// 坂を下る時のアクセル減衰低下率
        public float slope_front_brake_false_resistance_rate;// 坂を下る時のブレーキ低下率

        public Vector3 slope_side_inertia;					// 坂の横移動慣性
        public float slope_side_resistance_rate;			// 坂の横移動中の抵抗
        public float slope_side_decline_rate;				// 坂を下る割合
        public bool slope_side_compel_slide_flg;

        public float twist;									// ツイスト
        public float twist_interpolat;						// ツイスト補間

        public bool reverse_way_flg;						// 逆ルートフラグ
        public bool reverse_wall_flg;						// 壁の法線逆フラグ

        public bool drift_flg;								// ドリフトしてるか
        public float drift_rate;							// ドリフトレート

        public float drift_reverberation;					// ドリフトの残響

        public float doppler_relative_velocity_difference_old;	// ドップラー相対速度の差の過去

        public bool terget_steering_calc_flg;               // ターゲット方向に移動する為の計算を行ったかどうか
    }

    /// <summary>
    /// Per-car body state whose arrays Awake allocates. Calc takes elements [0..2,3] of body_info.m
    /// as car 0's position and passes the whole matrix to Matrix2Quaternion and MatrixAdd to rotate
    /// the chassis and the break parts.
    /// </summary>
    public struct H_BODY_INFO
    {
        public Vector3 gravity_pos;							// 重心
        public Vector3[] node_now;							// 各タイヤの位置
        public Vector3[] node_old;							// 各タイヤの位置
        public Vector3[] node_v;							// 速度
        public Matrix4x4 m;									// 回転値
        public Vector3[] shassi_node;						// シャシーの各nodeの位置

        public float suspension_brake_shake;                // サスペンションシェイクブレーキ
        public float suspension_accel_shake;				// サスペンションシェイクアクセル
        public float suspension_shake_y;					// サスペンションシェイクのy量
        public float suspension_shake_sin_rot;				// サスペンションシェイクのsin
        public int suspension_shake_flg;

        public float suspension_spring_length;				// サスペンションのバネの長さ
        public float suspension_spring_equ_rate;			// サスペンションのバネの均衡率
        public float suspension_attenuation_rate;			// サスペンションの減衰率
        public float suspension_tension_rate;				// サスペンションの張力
        public float suspension_limit_max;
        public float suspension_limit_min;
    }

    /// <summary>
    /// Per-wheel state held in four-entry arrays. Calc poses obj_tire_0 to obj_tire_3 from
    /// tiya_info.m[0..3] and spins each one by rot_z at the same index.
    /// </summary>
    public struct H_TIYA_INFO
    {
        public float[] rot_z;								// タイヤの回転
        public float[] slip_rot_z;							// 滑り回転
        public float slip_rate;								// ドリフト時のタイヤとの角度に対して繰り返す滑り係数
        public float[] y_now;								// 各タイヤの位置
        public float[] y_old;								// 各タイヤの位置
        public float[] y_v;									// 速度
        public float y_v_ave;								// 速度平均
        public Matrix4x4[] m;								// 回転値
        public Vector3[] pos_old;                           // 位置記録[テスト!]

        public float y_jump_fall_v;									// ジャンプ落下速度
        public bool jump_flg;										// ジャンプフラグ
        public bool jump_flg_front;									// 前輪ジャンプフラグ
        public int jump_flame_count;								// フレームカウント
        public bool jump_flg_se;									// ジャンプセフラグ
        public int jump_weit_se;									// ジャンプSEウエイト
        public int jump_front_count;								// 前輪のジャンプ高度から落下まで時間
        public int jump_rear_count;									// 後輪のジャンプ高度から落下まで時間
        public bool jump_front_landing_flg;                         // 前輪着地フラグ
        public bool jump_rear_landing_flg;                          // 後輪着地フラグ

        public float max_slice_angle_outside;								// 最大切れ角(大回転の時)
        public float max_slice_angle_inside;								// 最大切れ角(小回転の時)
        public float slice_angle_left;										// スライス角度(左)
        public float slice_angle_right;										// スライス角度(右)
        public float tire_correction_front;                         // タイヤ補正(前)
        public float tire_correction_back;                          // タイヤ補正(後)
    }

    /// <summary>
    /// Collision results. In this class, Calc reads only base_attr_id and passes H_HIT_PENALTY_SIBA
    /// to the penalty call when it equals 2.
    /// </summary>
    public struct H_HIT_INFO
    {
        public float[] plate_y;				// タイヤと当たった板の高さ
        public Vector3[] plate_nml;			// 当たった板の法線
        public float[] wall_hit_angle_rate;         // 壁との角度
        public float wall_hit_impact_power;		// ジャケ衝撃力
        public Vector3 wall_nml;			// 壁の法線
        public Vector3 car_wall_incidence_v;// 車から見た壁への入射速度ベクトル
        public Vector3 base_nml;			// アタリ判定の法線
        public Vector3 car_base_incidence_v;// 車からみたアタリ判定への入射速度ベクトル

        public int status_wall_hit_bit;				// 壁に当たった状態で使用するビット
        public int status_wall_hit_frame_count;		// 壁に当たったその状態が何フレーム系続いているかのカウント
        public int status_wall_front_hit_frame_count;// 壁に対して前輪が当たっているかのカウント

        public bool push_back_flg;					// 押し戻しフラグ(壁に対して垂直に跳ね返る動作)
        public bool push_back_front_flg;			// 前輪押し戻しフラグ(壁に対して垂直に跳ね返る動作)

        public int accident_id;				// 位置を返す事故発生ボタンのid
        public int base_attr_id;			// アタリ判定が設置されてある時の属性id
        public int accident_attr_id;		// 事故発生ボタン id
        public bool not_possible_inclination_hit_use_flg;	// 傾き判定を使わないフラグ
        public bool base_outside_flg;				//ベース外側

        public int no_hit_outskirts_type;	//当たり判定が無い時の種類 (0:場外無 1:自動追従)
    }

    public struct H_WAY_INFO
    {
        public float distance;
        public float distance_old;
        public float distance_total;
        public float distance_top;					// 正週した時の距離

        public float distance_start_line;			// スタートラインから何キロ進んだか

        public int oval_times;						// オーバル正周回数
        public int oval_round;						// オーバルラウンド
        public int oval_round_top;					// オーバルラウンド の周回数
        public bool oval_round_up_one_flame_flg;	// オーバルラウンド1フレーム上がっているかフラグ
        public int oval_round_flg;					// オーバルラウンド処理

        public float center_line_length;			// センターラインまでの長さ
        public int center_line_which_side;			// センターラインを車から何側に位置しているか

        public float rot;						// その場所の車の角度
        public int plate_id;					// 現在走っている板ID
        public bool path_area_out_flg;			// 板ID外へ行っているフラグ
    }

    public enum H_CAR_RACE_CTRL
    {
        MAX = 32,
    }

    public struct H_ACTION_COMMAND_INFO
    {
        private float delay_follow_back_camera_length;   // バック時追従カメラの遅れ距離
    }

    /// <summary>
    /// Per-car control values. tiya_rad is sized in Awake, and H_Car_Init reads
    /// minimum_turning_radius to compute the two maximum slice angles.
    /// </summary>
    public struct H_CONTROL_INFO
    {
        public float drift_angle;							// ドリフト角度
        public float[] tiya_rad;							// 各タイヤの角度
        public float speed_arrival_time_rate;				// 到着時間レート(近くで減速して到着時間短くするのに使用 recordで使用)
        public float speed_km_max;                          // ギア８の状態で最高スピードを何km/hにするか
        public float speed_now_theory_km_max;               // ギア８の状態で最高スピードを何km/hにするか(今現在)
        public float minimum_turning_radius;				// 最小旋回半径
        public float handle_rate;							// ハンドルの切れ具合を決める係数
        public float camera_rate;							// カメラコントロールで使用 ドリフト時のカメラ角度時のゲージの腫れ具合を計算
        public float camera_action_y;						// カメラのアクション動作 y
        public float camera_settling_action_y;				// カメラのアクションが終わる時の動作
        public float drift_return_rate;						// ドリフトの開始から終了までの時間
        public float drift_reverberation_rate;				// ドリフトの残響係数
        public float grip_range;							// グリップの幅
        public int gear_now;								// ギアの数
        public int gear_old;								// 過去のギアの数
        public int gear_disp;								// ギアの表示番号
        public int gear_disp_weit_count;					// ギアの表示待ちカウント
        public int gear_change_flg;							// ギアを変えるフラグ
        public int gear_change_type;						// ギアの変更方式(MTかATか)
        public int handle_lr_type;							// 左右どちらにハンドルを切ったか(ドリフトに使用)
        public bool brake_hard_flg;							// ブレーキ踏んだかフラグ
        public int brake_quick_frame;						// ブレーキ踏んだフレーム数(？)
        public bool start_flg;								// 開始
        public bool goal_flg;								// ゴール
        public int goal_flame_count;						// ゴールからのフレーム中カウント
        public int goal_type;								// ゴールタイプ(何回目のゴールか)
        public float goal_drift_stop_rot;                   // goal_flgが立つドリフト角度
        public float goal_one_flame_km;                     // ゴールフラグが立つ時の最高速度
        public float total_gear_acceleration_rate;          // ギア毎の加速力の変化レートの総計
        public float total_speed_max_rate;                  // スピード下位ギアから変更の為の加速力の変化レートの総計
        public float steer_weight_rate;						// ステア反応
    }

    /// <summary>
    /// Engine values. Calc overwrites io_accel_rate and io_brake_usually_rate on car 0 every pass
    /// and derives io_steer_rate from the tilt input once the countdown ends.
    /// </summary>
    public struct H_ENGINE_INFO
    {
        public int gear_max;								// 現在のモードで最大いくつのギアかを記録
        public float[] gear_tbl;							// ギアテーブル
        public float[] gear_max_speed_tbl;					// ギアの最大速度テーブル

        public bool gear_neutral_flg;						// ギアを切ったフラグ(速度をKM0にしてる訳では無い)

        public float[] torque_curve_tbl;						// トルクカーブを何で線形付加するかのテーブル
        public int torque_curve_id;							// トルクカーブ区切りのテーブル参照id
        public float rpm_needle;								// エンジンの回転数
        public float rpm_needle_answer;						// エンジンの回転数の目標
        public float rpm_needle_sound;							// エンジンの回転数の目標(サウンド用)
        public int rpm_sound_8191;								// rpm_needle_soundを8191で割った時の商
        public float rpm_sound_vol;							// エンジンの回転数の音量の大きさ
        public float sound_skil_pitch;                          // スキル音の大きさ
        public float sound_skil_volume;                         // スキル音の音量

        public bool rpm_needle_answer_red_zone_flg;			// スキル溜め時間を決めたり、試合開始時のブーストを掛けるのに使用
        public int mode;										// ATMTの部分で使用 オートマかマニュアルかを制御

        public float io_accel_rate;							// アクセルの係数
        public float io_brake_usually_rate;					// ブレーキの係数
        public float io_steer_rate;							// 入力によるハンドルの切れ具合決める係数
        public float io_steer_scale;						// スケール
        public float io_steer_analog_pad_interpolat;  // アナログパッドの補完
        public int mission_mode;								// ミッションのタイプ、オートかマニュアルか
        public int pilot_mode;								// コントロールのタイプ、オートかノーマルか
        public bool compel_brake_flg;							// 強制ブレーキフラグ

        public int start_dash_count;							// スタートダッシュカウント
        public float start_dash_rate;							// スタートダッシュレート

        public float atmt_scale;								// ATMTスケール 
    }

    /// <summary>
    /// Groups every per-car sub-structure. Because h_car_race is an array of structs, a write such
    /// as h_car_race[i].shassi_info.width = w changes the stored element in place. Copying an
    /// element into a local variable first would change only that copy.
    /// </summary>
    public struct H_CAR_RACE
    {
        private int test;  // テスト用

        public H_SHASSI_INFO shassi_info;
        public H_WAY_INFO way_info;
        public H_HIT_INFO hit_info;
        public H_BODY_INFO body_info;
        public H_TIYA_INFO tiya_info;
        public H_ENGINE_INFO engine_info;
        public H_CONTROL_INFO control_info;
        public H_ACTION_COMMAND_INFO action_command_info;

        public int car_type;								// 車の種類
        public bool connection_flg;							// 連結フラグ
        public bool disp_flg;								// 表示のフラグ
        public bool io_flg;									// IO無効フラグ

        public bool crash_flg;                              // クラッシュフラグ
        public int crash_flame_count;                       // クラッシュ状態フレームカウント
    }

    /// <summary>
    /// Per-camera view state. Calc moves obj_sky to camera[0].v on each loop pass.
    /// </summary>
    public struct H_SAMPLE_GAME_CAMERA
    {
        public Vector3 v;                   // カメラの位置
        public Vector3 p;                   // カメラの向いている角度
        public float twist;                         // カメラの横ケン引き戻し度合い
        public float fovy;                          // カメラの画角
        public Matrix4x4 subjectivity_camera_m;     // 主観カメラ用行列
    }


    /// <summary>
    /// Component references cached by Awake. Most live on the main camera and the rest on objects
    /// looked up by name, so each named object must exist, or the chained GetComponent call on a
    /// null result throws.
    /// </summary>
    private GameModeGame_Dbg      script_game_dbg;
    private Main                  script_main;
    private Dbg                   script_dbg;
    private Math                  script_math;
    private Flick                 script_flick;
    private GameModeGame_AudioSe  script_game_se;
    private GameModeGame_Camera   script_camera;
    private AudioSeSystem         script_audio_se_system;

    private ScreenFade        script_screen_fade;
    private hd_car_race             script_hd_car_race;
    private hd_ez_car_engine        script_hd_ez_car_engine;
    private hd_table                script_table;
    private hd_car_engine           script_engine;
    private hd_car_formation        script_formation;
    private HIDEcarRaceUtil         script_carRaceUtil;
    private hd_car_race_camera      script_car_race_camera;
    private hd_car_race_suspension  script_suspension;
    private hd_replay_record        script_replay_record;
    private hd_sound_effect         script_sound_effect;
    private hd_hit_se_effect        script_hit_se_effect;

    private GameModeGame_AudioSeMuffler script_AudioSeMuffler;
    private GameModeGame_AudioSeSkil    script_AudioSeSkil;
    private GameModeGame_AudioSeHit     script_AudioHit;
    private GameModeGame_AudioSeEat     script_AudioEat;
    private hd_car_race_car_hit         script_car_hit;
    private Skidmarks                   script_eff_skid_mark;
    private GameModeGame_UiSpeed        script_UiSpeed;
    private Shadow                      script_shadow;
    private hd_car_race_way_hit         script_way_hit;

    private ButtonEventScript       script_button_event;

    private GameModeGame_CountDown    script_count_down;
    private GameModeGame_GameOver     script_game_over;
    private GameModeGame_Time         script_time;
    private GameModeGame_Score        script_score;
    private GameModeGame_AudioSeFire  script_AudioFire;
    private GameModeGame_AudioSeBrake script_AudioSeBrake;

    /// <summary>
    /// Guards that make Calc start the timer coroutines and the game-over coroutine just once per
    /// session. Calc clears both at its start.
    /// </summary>
    private bool time_init_once_flg;
    private bool game_over_once_flg;

    /// <summary>
    /// obj_poteto_10 and obj_poteto_30 are the score popups that Init spawns and Exit destroys.
    /// Calc keeps them 32 units above car 0 and turned to match the active camera.
    /// </summary>
    private GameObject obj_poteto_10;
    private GameObject obj_poteto_30;
    /// <summary>
    /// Scene lookups made in Awake. DiveCamera must exist because Calc reads its yaw and PotetoCalc
    /// looks up its Camera_left child whether or not dive_camera_use_flg is set.
    /// </summary>
    private GameObject uiCamera             = null;
    private GameObject DiveCamera = null;
    private GameObject Test = null;
    private GameObject obj_ui_root     = null;

    private GameObject obj_directional_light = null;
    private GameObject obj_camera_meter_km  = null;
    private GameObject obj_camera_meter_rpm = null;

    private GameObject obj_meter_needle_km  = null;
    private GameObject obj_meter_needle_rpm = null;

    /// <summary>
    /// obj_sky and obj_smoke are spawned in Init and destroyed in Exit. The sky follows
    /// camera[0].v, and the smoke follows car 0, with its particle system started only once the
    /// last break part has gone.
    /// </summary>
    private GameObject obj_dbg_camera       = null;
    private GameObject obj_sky              = null;
    private GameObject obj_smoke            = null;

    private GameObject obj_poteto           = null;

    /// <summary>
    /// Read by Init and Calc. Value 0 gives car id F and no course. Value 1 gives id G, loads
    /// Obj_Course_1 and Hit_1, creates the car body, and starts the car at x 200, z 10, turned -90.
    /// </summary>
    public int stage_select_id;

    /// <summary>
    /// Sized by H_CAR_RACE_CTRL_CAR.MAX (1). An entry stays null when its car id is F.
    /// </summary>
    private GameObject[] car_body = new GameObject[(int)H_CAR_RACE_CTRL_CAR.MAX];

    /// <summary>
    /// Only stage 1 fills obj_course and obj_hit_kabe, and Exit destroys whichever of them is set.
    /// </summary>
    private GameObject obj_course = null;//コース

    private GameObject obj_hit_kabe = null;//当たり判定
    private GameObject obj_hit_base = null;//ベース
    /// <summary>
    /// Chooses what the popups and pickups face. When false, they take the main camera's rotation
    /// and DiveCamera is hidden; when true, DiveCamera is shown and its Camera_left child's
    /// rotation is used.
    /// </summary>
    public bool dive_camera_use_flg;

    public int dbg_count;
    public H_GL_GAME_IO gameIO;

    /// <summary>
    /// Instant frame rate from the last frame's duration. At the 41 fps cap that Calc sets, a
    /// deltaTime near 0.0244 gives about 41.
    /// </summary>
    public float FpsGet()
    {
        return 1.0f / Time.deltaTime;
    }

    /// <summary>
    /// Returns the constant 1 regardless of frame time.
    /// </summary>
    public float FpsRateGet()
    {
        return 1.0f;
    }

    /// <summary>
    /// Set once in Calc to 90 minus DiveCamera's starting local yaw, then added to car 0's
    /// shassi_info.rot when Calc turns the Test object.
    /// </summary>
    private float test_rot_offset;

    /// <summary>
    /// Both arrays hold H_CAR_RACE_CTRL.MAX (32) entries, but only index 0 is driven here. Awake
    /// allocates the inner arrays for all 32 entries.
    /// </summary>
    public H_CAR_RACE[] h_car_race = new H_CAR_RACE[(int)H_CAR_RACE_CTRL.MAX];
    public H_SAMPLE_GAME_CAMERA[] camera = new H_SAMPLE_GAME_CAMERA[(int)H_CAR_RACE_CTRL.MAX];

    /// <summary>
    /// Penalty weights for script_way_hit.H_Car_Race_Hit_Penalty. Calc passes H_HIT_PENALTY_SIBA on
    /// each pass where car 0's base_attr_id is 2.
    /// </summary>
    public float H_HIT_PENALTY_MIN = 0.1f;       // 砂利へのペナルティ
    public float H_HIT_PENALTY_SIBA = 0.5f;       // 芝へのペナルティ

    // シャシーセット
    private void EzCarEngineChassiInfoSet(int ctrl_id, float w, float h, float body_w, float body_hf, float body_hb)
    {
        // Places the four wheel offsets at the corners of a w by h rectangle centred on the
        // chassis origin at height 0. Nodes 0 and 1 sit at z = -h/2 and nodes 2 and 3 at z = +h/2,
        // with even nodes at x = -w/2. For w = 2 and h = 3, the nodes are (-1,0,-1.5), (1,0,-1.5),
        // (-1,0,1.5) and (1,0,1.5). Awake must already have allocated default_diff_node.
        float wt2 = w * 0.5f;       // 車の幅の半分
        float ht2 = h * 0.5f;       // ホイールベースの半分

        // H_Car_Init reads width and wheelbase back right after this call for
        // CalcTireMaxSliceAngle, so this method has to run first.
        h_car_race[ctrl_id].shassi_info.width = w;		// 車幅
        h_car_race[ctrl_id].shassi_info.wheelbase = h;	// ホイールベース

        // 車幅から見てタイヤの位置centerから見たタイヤのいる位置
        h_car_race[ctrl_id].shassi_info.default_diff_node[0].x = -wt2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[0].y = 0;
        h_car_race[ctrl_id].shassi_info.default_diff_node[0].z = -ht2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[1].x = wt2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[1].y = 0;
        h_car_race[ctrl_id].shassi_info.default_diff_node[1].z = -ht2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[2].x = -wt2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[2].y = 0;
        h_car_race[ctrl_id].shassi_info.default_diff_node[2].z = ht2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[3].x = wt2;
        h_car_race[ctrl_id].shassi_info.default_diff_node[3].y = 0;
        h_car_race[ctrl_id].shassi_info.default_diff_node[3].z = ht2;

        // 壁との当たり判定に使用する, 横幅と前と後のオフセット(後をマイナスで設定するとオフセット無し)
        h_car_race[ctrl_id].shassi_info.hit_wall_box_w = body_w;
        h_car_race[ctrl_id].shassi_info.hit_wall_box_hf = body_hf;
        h_car_race[ctrl_id].shassi_info.hit_wall_box_hb = body_hb;
    }
    
    /// <summary>
    /// Caches every component and scene object this class uses, then allocates each array inside
    /// all 32 h_car_race entries. Calc, Init and PotetoCalc dereference these without null checks,
    /// so they depend on Awake having completed.
    /// </summary>
    private void Awake()
    {
        // スクリプト参照
        script_game_dbg = Camera.mainCamera.GetComponent<GameModeGame_Dbg>();
        // Camera.mainCamera returns the enabled camera tagged MainCamera, and most of the scripts
        // used here are components on that one object.
        script_main = Camera.mainCamera.GetComponent<Main>();
        script_dbg = Camera.mainCamera.GetComponent<Dbg>();
        script_math = Camera.mainCamera.GetComponent<Math>();
        script_flick = Camera.mainCamera.GetComponent<Flick>();
        // GameObject.Find matches only active objects by name, so AudioGameSe and the other named
        // objects must be active when Awake runs.
        script_game_se = GameObject.Find("AudioGameSe").GetComponent<GameModeGame_AudioSe>();

        script_camera = GameObject.Find("CameraCalc").GetComponent<GameModeGame_Camera>();
        script_audio_se_system = GameObject.Find("AudioSeSystem").GetComponent<AudioSeSystem>();

        script_hd_car_race = Camera.mainCamera.GetComponent<hd_car_race>();
        script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
        script_table = Camera.mainCamera.GetComponent<hd_table>();
        script_engine = Camera.mainCamera.GetComponent<hd_car_engine>();
        script_formation = Camera.mainCamera.GetComponent<hd_car_formation>();
        script_carRaceUtil = Camera.mainCamera.GetComponent<HIDEcarRaceUtil>();
        script_car_race_camera = Camera.mainCamera.GetComponent<hd_car_race_camera>();
        script_suspension = Camera.mainCamera.GetComponent<hd_car_race_suspension>();
        script_replay_record = Camera.mainCamera.GetComponent<hd_replay_record>();
        script_sound_effect = Camera.mainCamera.GetComponent<hd_sound_effect>();
        script_hit_se_effect = Camera.mainCamera.GetComponent<hd_hit_se_effect>();

        script_AudioSeMuffler = GameObject.Find("AudioSeMuffler").GetComponent<GameModeGame_AudioSeMuffler>();
        script_AudioSeSkil = GameObject.Find("AudioSeSkil").GetComponent<GameModeGame_AudioSeSkil>();
        script_AudioHit = GameObject.Find("AudioSeHit").GetComponent<GameModeGame_AudioSeHit>();
        script_AudioEat = GameObject.Find("AudioSeEat").GetComponent<GameModeGame_AudioSeEat>();
        script_car_hit = Camera.mainCamera.GetComponent<hd_car_race_car_hit>();
        script_eff_skid_mark = GameObject.Find("Obj_Skidmark").GetComponent<Skidmarks>();
        script_UiSpeed = Camera.mainCamera.GetComponent<GameModeGame_UiSpeed>();
        script_shadow = GameObject.Find("Obj_Shadow").GetComponent<Shadow>();
        script_way_hit = Camera.mainCamera.GetComponent<hd_car_race_way_hit>();

        script_screen_fade = Camera.mainCamera.GetComponent<ScreenFade>();

        script_count_down = Camera.mainCamera.GetComponent<GameModeGame_CountDown>();
        script_game_over = Camera.mainCamera.GetComponent<GameModeGame_GameOver>();
        script_time = Camera.mainCamera.GetComponent<GameModeGame_Time>();
        script_score = Camera.mainCamera.GetComponent<GameModeGame_Score>();
        script_AudioFire = GameObject.Find("AudioSeFire").GetComponent<GameModeGame_AudioSeFire>();
        script_AudioSeBrake = GameObject.Find("AudioSeBrake").GetComponent<GameModeGame_AudioSeBrake>();
        
        uiCamera = GameObject.Find("UICamera");
        DiveCamera = GameObject.Find("Dive_Camera");
        Test = GameObject.Find("Test");
        script_button_event = GameObject.Find("ButtonEvent").GetComponent<ButtonEventScript>();

        // The leading slash makes Transform.Find search from the scene root instead of among this
        // object's children.
        obj_ui_root = transform.Find("/UI Root").gameObject;


        // 構造体初期化
        for (int i = 0; i < (int)H_CAR_RACE_CTRL.MAX; i++)
        {
            // シャシー
            h_car_race[i].shassi_info.default_diff_node = new Vector3[4];
            // The four-entry arrays line up with the four wheel offsets set by
            // EzCarEngineChassiInfoSet. node_hit_car_now and node_hit_car_old get eight entries
            // and default_length five.
            h_car_race[i].shassi_info.gravity_diff_node = new Vector3[4];
            h_car_race[i].shassi_info.node_now = new Vector3[4];
            h_car_race[i].shassi_info.node_old = new Vector3[4];
            h_car_race[i].shassi_info.node_old_2 = new Vector3[4];
            h_car_race[i].shassi_info.node_old2 = new Vector3[4];
            h_car_race[i].shassi_info.node_hit_wall = new Vector3[4];
            h_car_race[i].shassi_info.node_hit_wall_old = new Vector3[4];
            h_car_race[i].shassi_info.node_hit_car_now = new Vector3[8];
            h_car_race[i].shassi_info.node_hit_car_old = new Vector3[8];
            h_car_race[i].shassi_info.shadow_node = new Vector3[4];
            h_car_race[i].shassi_info.grounding_node = new Vector3[4];
            h_car_race[i].shassi_info.default_length = new float[5];

            // 板
            h_car_race[i].hit_info.plate_y = new float[4];
            // plate_y and plate_nml hold one entry per wheel.
            h_car_race[i].hit_info.plate_nml = new Vector3[4];

            // タイヤ
            h_car_race[i].tiya_info.rot_z = new float[4];
            // Calc reads tiya_info.m[0..3] and rot_z[0..3] to pose the four tires, so these arrays
            // must exist before its first loop pass.
            h_car_race[i].tiya_info.slip_rot_z = new float[4];
            h_car_race[i].tiya_info.y_now = new float[4];
            h_car_race[i].tiya_info.y_old = new float[4];
            h_car_race[i].tiya_info.y_v = new float[4];
            h_car_race[i].tiya_info.m = new Matrix4x4[4];
            h_car_race[i].tiya_info.pos_old = new Vector3[4];

            // コントロール
            h_car_race[i].control_info.tiya_rad = new float[4];

            // ギア
            h_car_race[i].engine_info.gear_tbl = new float[(int)H_CAR_ENGINE_GEAR.MAX];
            // Gear arrays get H_CAR_ENGINE_GEAR.MAX (5) entries for every car.
            h_car_race[i].engine_info.gear_max_speed_tbl = new float[(int)H_CAR_ENGINE_GEAR.MAX];

            // 最大トルクカーブ
            h_car_race[i].engine_info.torque_curve_tbl = new float[(int)H_CAR_ENGINE_TORQUE_CURVE_TBL.MAX];

            // 車の位置
            h_car_race[i].body_info.shassi_node = new Vector3[4];
            // body_info node arrays get four entries, one per wheel.
            h_car_race[i].body_info.node_now = new Vector3[4];
            h_car_race[i].body_info.node_old = new Vector3[4];
            h_car_race[i].body_info.node_v = new Vector3[4];

            // タイヤ角度
            h_car_race[i].hit_info.wall_hit_angle_rate = new float[4];

        }
    }

    /// <summary>
    /// Runs one whole session as a coroutine. Setup runs in this order: engine tables, camera,
    /// Init, speed UI, car-hit manager, car placement, pickups, then timer and countdown reset. The
    /// while loop yields once per frame and leaves only through the break taken 0.6 s after the
    /// fade-out starts. Afterwards it restores 60 fps, hides score and time, destroys the spawned
    /// objects and switches Main to RANKING.
    /// </summary>
    public IEnumerator Calc()
    {
        // Each variable holds the value AddSkidMark returned for its wheel last time and passes it
        // back on the next call, one variable per wheel node 0 to 3.
        int skid_mark_0 = 0, skid_mark_1 = 0, skid_mark_2 = 0, skid_mark_3 = 0;

        score = 0;

        // fade_once_flg makes the fade-out start only once, and fade_wait_time then counts toward
        // the 0.6 s exit.
        bool fade_once_flg = false;
        float fade_wait_time = 0;
        time_init_once_flg = false;
        game_over_once_flg = false;

        // 各素数管理構造体初期化

        script_table.CarEngineTblInit();


        Camera.mainCamera.backgroundColor = new Color(0.4765625f, 0.66015625f, 0.859375f, 0);

        script_camera.CameraInit();

        // Init stores each car's id through hideCarRaceUtil_Car_Id_Set, which the loop below reads
        // back for H_Car_Engine_Info_Set and H_Car_Init. Init also creates car_body, which the
        // tire lookups further down need.
        Init();

        // 速度表示初期化
        script_UiSpeed.UiSpeedInit();
        // 速度表示ON
        script_UiSpeed.SpeedOn(true);

        // 力積計算でカメラ計算有効フラグ
        script_camera.camera_calc_flg = true;

        // 団車当たり判定初期化
        script_car_hit.H_Cars_Hit_Manager_Init();
        // 車の初期化
        int tmp_local_ctrl_id = 0;

        // Runs only for car 0, because H_CAR_RACE_CTRL_CAR.MAX is 1.
        for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
        {
            tmp_local_ctrl_id = i;
            script_hd_car_race.H_Car_Race_Init(i);

            // H_Car_Engine_Info_Set receives the car id that Init stored for this controller.
            script_engine.H_Car_Engine_Info_Set(i, script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(tmp_local_ctrl_id));
            script_hd_ez_car_engine.EzCarEngineNoHitOutskirtsTypeSet(i, 0);     // 場外マシン[0:無 1:追従]
            
            // スタート地点とゴール地点の距離
            const float H_CAR_START_SIDE_LENGTH = 19.8f;
            

            // スタートラインの向き
            float tmp_local_rot = 0;

            // Stage 0 keeps the start at the origin with rotation 0. Stage 1 moves it to x 200, z
            // 10 and turns it -90.
            Vector3 tmp_dmmy_pos;
            tmp_dmmy_pos.x = 0; tmp_dmmy_pos.y = 0; tmp_dmmy_pos.z = 0;

            // コース毎のスタート開始位置設置
            if (stage_select_id == 0)
            {

            }
            else if (stage_select_id == 1)
            {
                tmp_dmmy_pos.x = 200;
                tmp_dmmy_pos.z = 10;
                tmp_local_rot = -90;

            }

            // Places car 0 using the stage's rotation and start position chosen above.
            H_Car_Init(tmp_local_ctrl_id, script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(tmp_local_ctrl_id), 0, 18000, -H_CAR_START_SIDE_LENGTH, tmp_local_rot, tmp_dmmy_pos);
            script_hd_ez_car_engine.EzCarEngineShadowRegulationSet(tmp_local_ctrl_id, 9, 9, 9);

            // 団車の当たり判定にコントローラーIDをセット
            script_car_hit.H_Cars_Hit_Manager_Id_Set(tmp_local_ctrl_id, 0);


            // ソフトカメラを使う為、ID0番のカメラの視点を1に変更
            script_car_race_camera.H_Car_Race_Camera_View_Mode_Set(tmp_local_ctrl_id, 1);
        }
        // Selects the car that tilt steering drives; it stays 0 for the whole session.
        int camera_ctrl_id = 0;

        // Counts loop passes. Because the increment comes after the checks, the fade-in starts on
        // the second pass (count 1) and the countdown coroutine on the eleventh (count 10).
        int test_count = 0;

        // PotetoInit spawns all 86 pickups whatever stage_select_id is.
        PotetoInit();
        if (!dive_camera_use_flg)
        {
            DiveCamera.SetActiveRecursively(false);
        }
        else
        {
            DiveCamera.SetActiveRecursively(true);


        }


        // The timer, countdown and score display are reset before the loop. The timer itself only
        // starts once the countdown display ends.
        time_over_time = 0;
        script_time.TimeInit();
        script_count_down.CountDownInit();
        script_score.ScoreSet(0);

        // Read once, so later changes to DiveCamera's yaw do not shift the Test object's heading.
        // For example, a starting local yaw of 30 gives an offset of 60.
        test_rot_offset = -DiveCamera.transform.localEulerAngles.y + 90;

        // Both popups start hidden with their timers cleared. PotetoCalc turns one of them on per
        // pickup.
        obj_poteto_10.SetActiveRecursively(false);
        obj_poteto_30.SetActiveRecursively(false);
        poteto_10_disp_flg = false;
        poteto_10_disp_time = 0;
        poteto_30_disp_flg = false;
        poteto_30_disp_time = 0;


        float test_handle = 0;
        // Both wrong-way flags are cleared per session, so the check can fire again the next time
        // Calc runs.
        gyaku_break_once_flg = false;
        gyaku_break_ok_flg = false;

        GameObject obj_tire_0;
        GameObject obj_tire_1;
        GameObject obj_tire_2;
        GameObject obj_tire_3;
        GameObject syasi_banzu;

        // The tire and chassis children are looked up once by name under car_body[0]. Indexes 0 to
        // 3 pair with h_car_race[0].tiya_info.m[0..3] when the tires are posed.
        obj_tire_0 = car_body[0].transform.FindChild("_01_tire_sofa_a_lf").gameObject;
        obj_tire_1 = car_body[0].transform.FindChild("_01_tire_sofa_a_rf").gameObject;
        obj_tire_2 = car_body[0].transform.FindChild("_01_tire_sofa_a_lb").gameObject;
        obj_tire_3 = car_body[0].transform.FindChild("_01_tire_sofa_a_rb").gameObject;
        syasi_banzu = car_body[0].transform.FindChild("_01_shassi_sofa_a").gameObject;

        // Caps rendering at 41 fps for the session; the cap goes back to 60 once the loop ends.
        Application.targetFrameRate = 41;

        // Counts up to 100 and then holds, so the sounds below start exactly once, on the third
        // pass, when the count reads 2.
        int se_wait_count = 0;

        while (true)
        {
            if (se_wait_count==2)
            {
                script_AudioSeMuffler.Play();
                script_AudioSeSkil.Play();
                script_game_se.PlayGameSe(0);
                script_game_se.Pitch(1.0f);
            }
            if (se_wait_count < 100)
            {
                se_wait_count++;
            }

            // The popup grows linearly: after t seconds its scale is (10 + 30t, 2 + 30t, 0.001),
            // so at 0.25 s it reaches (17.5, 9.5). The first frame with t above 0.25 hides it and
            // clears the flag.
            if (poteto_10_disp_flg)
            {
                obj_poteto_10.SetActiveRecursively(true);
                poteto_10_disp_time += Time.deltaTime;

                obj_poteto_10.transform.localScale = new Vector3(10 + poteto_10_disp_time * 30, 2 + poteto_10_disp_time * 30, 0.001f);
                if (poteto_10_disp_time > 0.25f)
                {
                    poteto_10_disp_time = 0;
                    poteto_10_disp_flg = false;
                    obj_poteto_10.SetActiveRecursively(false);
                }
            }

            // Uses the same growth and the same 0.25 s lifetime as the 10-point popup above.
            if (poteto_30_disp_flg)
            {
                obj_poteto_30.SetActiveRecursively(true);
                poteto_30_disp_time += Time.deltaTime;

                obj_poteto_30.transform.localScale = new Vector3(10 + poteto_30_disp_time * 30, 2 + poteto_30_disp_time * 30, 0.001f);
                if (poteto_30_disp_time > 0.25f)
                {
                    poteto_30_disp_time = 0;
                    poteto_30_disp_flg = false;
                    obj_poteto_30.SetActiveRecursively(false);
                }
            }

            // PotetoCalc runs after the popup updates, so a pickup made on this pass shows its
            // popup from the next pass.
            PotetoCalc();



            if (test_count==1)
            {
                base.StartCoroutine(script_screen_fade.FadeIn());
            }
            if (test_count == 10)
            {
                base.StartCoroutine(script_count_down.CountDown_Coroutine());
            }

            // retire_time grows only after BreakPartsCalc has set retire_flg, and only Init resets
            // it, at the next session.
            if (retire_flg)
            {
                retire_time += Time.deltaTime;
            }


            // Game over starts on the first pass where the timer reports time over or retire_time
            // passes 1.8 s. game_over_once_flg keeps the coroutine from starting again on later
            // passes.
            if (!game_over_once_flg)
            {
                // 最初にゲームオーバーが来たとき
                if (script_time.TimeOverFlgGet() || retire_time > 1.8f)
                {
                    base.StartCoroutine(script_game_over.GameOver_Coroutine());
                    game_over_once_flg = true;
                }
            }



            // When the countdown display ends, the timer coroutine and the score and time displays
            // start together, once per session. The same CountDownDispEndFlg also gates tilt
            // steering further down.
            if (!time_init_once_flg)
            {
                // カウントダウン表示が終わったとき
                if (script_count_down.CountDownDispEndFlg())
                {
                    base.StartCoroutine(script_time.Time_Coroutine());
                    time_init_once_flg = true;
                    base.StartCoroutine(script_score.ScoreOn(true));
                    base.StartCoroutine(script_time.TimeOn(true));
                }
            }
            test_count++;
            // Shows car 0's speed as an integer; the cast drops the fraction, so 87.9 shows as 87.
            script_UiSpeed.SujiBigDisp((int)script_hd_ez_car_engine.EzCarEngineKmGet(0));

            // スリップに合わせて埃
            float tmp_local_drift_rate = script_hd_ez_car_engine.EzCarEngineDriftRateGet(0);

            // 0.25を境に土埃を出す
            tmp_local_drift_rate -= 0.25f;

            // 0以下の値は0で固定
            if (tmp_local_drift_rate < 0)
            {
                tmp_local_drift_rate = 0;
            }

            // Worked example: a drift rate of 0.5 gives (0.5 - 0.25) * 0.185 = 0.04625, which is
            // above 0.002, so all four wheels lay marks of that strength. The rate has to exceed
            // about 0.261 before any mark appears.
            tmp_local_drift_rate = tmp_local_drift_rate * 0.185f;

            // 0.002以上で埃を出す
            if (tmp_local_drift_rate > 0.002f)
            {
                // Every mark uses the fixed upward normal (0,1,0) and starts at that wheel's
                // node_now position.
                Vector3 normal;
                normal.x = 0;
                normal.y = 1;
                normal.z = 0;
                Vector3 pos;
                pos.x = h_car_race[0].shassi_info.node_now[0].x;
                pos.y = h_car_race[0].shassi_info.node_now[0].y;
                pos.z = h_car_race[0].shassi_info.node_now[0].z;
                skid_mark_0 = script_eff_skid_mark.AddSkidMark(pos, normal, tmp_local_drift_rate, skid_mark_0);
                pos.x = h_car_race[0].shassi_info.node_now[1].x;
                pos.y = h_car_race[0].shassi_info.node_now[1].y;
                pos.z = h_car_race[0].shassi_info.node_now[1].z;
                skid_mark_1 = script_eff_skid_mark.AddSkidMark(pos, normal, tmp_local_drift_rate, skid_mark_1);
                pos.x = h_car_race[0].shassi_info.node_now[2].x;
                pos.y = h_car_race[0].shassi_info.node_now[2].y;
                pos.z = h_car_race[0].shassi_info.node_now[2].z;
                skid_mark_2 = script_eff_skid_mark.AddSkidMark(pos, normal, tmp_local_drift_rate, skid_mark_2);
                pos.x = h_car_race[0].shassi_info.node_now[3].x;
                pos.y = h_car_race[0].shassi_info.node_now[3].y;
                pos.z = h_car_race[0].shassi_info.node_now[3].z;
                skid_mark_3 = script_eff_skid_mark.AddSkidMark(pos, normal, tmp_local_drift_rate, skid_mark_3);
            }

            script_shadow.Calc();

            // 芝上でペナルティ
            if (h_car_race[0].hit_info.base_attr_id == 2)
            {
                script_way_hit.H_Car_Race_Hit_Penalty(0, H_HIT_PENALTY_SIBA);
            }


            script_sound_effect.H_Sound_Effect_Engine(0);

            {
                // Takes car 0's position from elements [0..2,3] of body_info.m and checks it
                // against a band where y is below 45 and z lies between -280 and 240.
                Vector3 tmp_local_pos;
                tmp_local_pos.x = h_car_race[0].body_info.m[0, 3];
                tmp_local_pos.y = h_car_race[0].body_info.m[1, 3];
                tmp_local_pos.z = h_car_race[0].body_info.m[2, 3];

                // Inside the band, x above 800 marks the run as correct for the rest of the
                // session, while x above 292 before that triggers the full release once. For
                // example, starting on stage 1 at x 200 and driving to x 300 within the band,
                // without ever passing x 800, releases every part.
                if (45 > tmp_local_pos.y && 240 > tmp_local_pos.z && -280<tmp_local_pos.z)
                {
                    //正しい走行時なら
                    if (tmp_local_pos.x > 800)
                    {
                        gyaku_break_ok_flg = true;
                    }

                    //逆走っぽいとき
                    if (gyaku_break_ok_flg == false)
                    {
                        if (tmp_local_pos.x > 292 && gyaku_break_once_flg == false)
                        {
                            // A step length of 2 gives three frames per part instead of thirteen
                            // at the default 12, so the twelve parts leave in about 36 frames. The
                            // value stays 2 for the rest of the session because only Init restores
                            // 12.
                            break_parts_wait_flame_max = 2;
                            // Clearing break_parts_flg first lets BreakPartsFlgOn start this
                            // sequence even while another one is running.
                            break_parts_flg = false;
                            // This call must come before gyaku_break_once_flg is set, because
                            // BreakPartsFlgOn ignores every request once that flag is true. 16 is
                            // larger than the part count, so the car always retires.
                            BreakPartsFlgOn(16);
                            gyaku_break_once_flg = true;
                        }
                    }
                }



            }



            {
                // Puts the Test object 35 units along the negative third column of car 0's
                // body_info.m, then raises it by 30 in y.
                Vector3 tmp_local_pos;
                tmp_local_pos.x = h_car_race[0].body_info.m[0, 3] + h_car_race[0].body_info.m[0, 2] * -35;
                tmp_local_pos.y = h_car_race[0].body_info.m[1, 3] + h_car_race[0].body_info.m[1, 2] * -35;
                tmp_local_pos.z = h_car_race[0].body_info.m[2, 3] + h_car_race[0].body_info.m[2, 2] * -35;
                Test.transform.localPosition = new Vector3(tmp_local_pos.x, tmp_local_pos.y + 30, tmp_local_pos.z);
            }

            // The yaw is car 0's shassi_info.rot plus test_rot_offset, with no pitch or roll.
            Test.transform.localRotation = Quaternion.Euler(0, 0 + h_car_race[0].shassi_info.rot + test_rot_offset, 0);
            // Runs for car 0 only. Each pass places the popups, then the chassis and break parts
            // for a non-F car, then the four tires.
            for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
            {
                Vector3 tmp_local_pos;
                tmp_local_pos.x = h_car_race[i].body_info.m[0, 3];
                tmp_local_pos.y = h_car_race[i].body_info.m[1, 3];
                tmp_local_pos.z = h_car_race[i].body_info.m[2, 3];

                // Both popups sit 32 units above car 0 and copy the active camera's rotation so
                // they face it.
                obj_poteto_10.transform.localPosition = new Vector3(tmp_local_pos.x, tmp_local_pos.y + 32, tmp_local_pos.z);
                if (!dive_camera_use_flg)
                {
                    obj_poteto_10.transform.rotation = Camera.mainCamera.transform.rotation;
                }
                else {
                    // The Camera_left child of DiveCamera is looked up again on every pass while
                    // dive_camera_use_flg is set.
                    GameObject obj = DiveCamera.transform.FindChild("Camera_left").gameObject;
                    obj_poteto_10.transform.rotation = obj.transform.rotation;

                }

                obj_poteto_30.transform.localPosition = new Vector3(tmp_local_pos.x, tmp_local_pos.y + 32, tmp_local_pos.z);
                if (!dive_camera_use_flg)
                {
                    obj_poteto_30.transform.rotation = Camera.mainCamera.transform.rotation;
                }
                else
                {
                    GameObject obj = DiveCamera.transform.FindChild("Camera_left").gameObject;
                    obj_poteto_30.transform.rotation = obj.transform.rotation;
                }

                // The chassis, spring and parts are updated only when car_body exists and the car
                // id is not F. Of the two stage values Init handles, only stage 1 meets both
                // conditions.
                if (car_body[i] != null && script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(i) != (int)H_CAR_RACE_UTIL_GAME_TITLE_ID.F)
                {
                    // The chassis, parts and tires get their coordinates scaled by 0.01 before
                    // assignment, while the popups, smoke and Test object use raw coordinates.
                    syasi_banzu.transform.localPosition = new Vector3(tmp_local_pos.x * 0.01f, tmp_local_pos.y * 0.01f, tmp_local_pos.z * 0.01f);
                    syasi_banzu.transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                    //	バネでyだけ上がってる

                    //	ばいんばいん
                    test_spring_y = test_spring_y - test_spring_p * 2;
                    // Spring step: y first moves by -2p, then p grows by 0.08 per frame, so a
                    // negative p lifts y until p turns positive and y falls back. A landing resets
                    // y to 0, relaunches with the stored power and keeps 95% of it. Once the power
                    // rises above -0.45 it is zeroed and bouncing stops. Example: power -0.52
                    // launches at -0.52, -0.494 and -0.4693, then 0, giving three bounces.
                    test_spring_p += 0.08f;
                    if (test_spring_y < 0)
                    {
                        test_spring_y = 0;
                        test_spring_p = test_spring_power;
                        test_spring_power = test_spring_power * 0.95f;

                        if (test_spring_power > -0.45f)
                        {
                            test_spring_power = 0;
                        }

                    }

                    // Only frames with y above 0.02 add to dart_time. After more than 5 s in
                    // total, one part release is requested and the sum restarts from 0.
                    if (test_spring_y > 0.02f)
                    {
                        dart_time += Time.deltaTime;
                        if (dart_time > 5)
                        {
                            dart_time = 0;
                            // Requests one step. The request is dropped while a sequence is
                            // already running or after the wrong-way release.
                            BreakPartsFlgOn(1);
                        }
                    }

                    // 煙移動
                    obj_smoke.transform.localPosition = new Vector3(tmp_local_pos.x, tmp_local_pos.y + 9, tmp_local_pos.z);

                    // BreakPartsCalc runs only inside this non-F branch, so release advances only
                    // while this branch runs. The flags it sets are read by the part blocks that
                    // follow on the same pass.
                    BreakPartsCalc();

                    // Every part follows the same two-state pattern. While attached, it follows
                    // the car at its rotated offset plus a share of test_spring_y, and
                    // break_once_flg stays false. On the first frame after release, it is placed
                    // once at its offset, given the body rotation and launched by CarBreakPush.
                    // Later frames skip it, so its Rigidbody moves it freely.
                    if (break_flg[(int)DEF_BREAK_PARTS.BANZU_UP])
                    {

                        if (break_once_flg[(int)DEF_BREAK_PARTS.BANZU_UP] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.BANZU_UP] = true;
                            // MatrixAdd turns the local offset (0, 17.895468, 0) into world axes;
                            // adding the car position and scaling by 0.01 gives the part's local
                            // position. With an identity body matrix and the car at (100, 0, 0),
                            // the part goes to (1, 0.17895468, 0).
                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 17.895468f, 0);
                            obj_parts[(int)DEF_BREAK_PARTS.BANZU_UP].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.BANZU_UP].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            // The name must match the child bound to this slot in Init, because
                            // CarBreakPush looks the Rigidbody up again by name.
                            CarBreakPush("_01_br_sofa_a_f_01");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.BANZU_UP] = false;
                        // Attached, BANZU_UP rises by twice test_spring_y, the largest share.
                        // Lower layers use 1.6, 0.8, 0.6, 0.4 and 0.2, so the stack spreads apart
                        // while the spring lifts it.
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 17.895468f + test_spring_y * 2, 0);
                        obj_parts[(int)DEF_BREAK_PARTS.BANZU_UP].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.BANZU_UP].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }

                    // The four RETASU parts follow the same pattern, rising by 1.6 times the lift
                    // while attached. Their launch position leaves the lift out.
                    if (break_flg[(int)DEF_BREAK_PARTS.RETASU_1])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.RETASU_1] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.RETASU_1] = true;
                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 5.3071995f, 13.811593f, -5.631276f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_l_01");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.RETASU_1] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 5.3071995f, 13.811593f + test_spring_y * 1.6f, -5.631276f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }


                    if (break_flg[(int)DEF_BREAK_PARTS.RETASU_2])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.RETASU_2] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.RETASU_2] = true;
                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 4.6485276f, 14.48809f, 3.8003068f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_l_02");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.RETASU_2] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 4.6485276f, 14.48809f + test_spring_y * 1.6f, 3.8003068f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }

                    if (break_flg[(int)DEF_BREAK_PARTS.RETASU_3])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.RETASU_3] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.RETASU_3] = true;
                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -5.0198393f, 14.234609f, 1.6596243f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_3].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_3].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_r_01");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.RETASU_3] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -5.0198393f, 14.234609f + test_spring_y * 1.6f, 1.6596243f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_3].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_3].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }


                    if (break_flg[(int)DEF_BREAK_PARTS.RETASU_4])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.RETASU_4] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.RETASU_4] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -5.678511f, 13.526228f, -5.3019404f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_4].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.RETASU_4].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_r_02");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.RETASU_4] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -5.678511f, 13.526228f + test_spring_y * 1.6f, -5.3019404f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_4].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.RETASU_4].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }

                    // The TOMATO parts rise by 0.8 times the lift while attached, and their launch
                    // position also leaves the lift out.
                    if (break_flg[(int)DEF_BREAK_PARTS.TOMATO_1])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_1] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_1] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 3.9308805f, 12.953683f, -0.03731703f);
                            obj_parts[(int)DEF_BREAK_PARTS.TOMATO_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.TOMATO_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_l_03");
                        }

                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_1] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 3.9308805f, 12.953683f + test_spring_y * 0.8f, -0.03731703f);
                        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                    }


                    if (break_flg[(int)DEF_BREAK_PARTS.TOMATO_2])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_2] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_2] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -2.4014304f, 12.98226f, -2.041216f);
                            obj_parts[(int)DEF_BREAK_PARTS.TOMATO_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.TOMATO_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_r_03");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.TOMATO_2] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -2.4014304f, 12.98226f + test_spring_y * 0.8f, -2.041216f);
                        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }



                    // From PIKURUSU_1 onward, the launch position keeps the lift term (0.6 here),
                    // so a part released mid-bounce leaves from its raised height.
                    if (break_flg[(int)DEF_BREAK_PARTS.PIKURUSU_1])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_1] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_1] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 5.716537f, 12.074576f + test_spring_y * 0.6f, -3.7150235f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_b_01");
                        }

                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_1] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 5.716537f, 12.074576f + test_spring_y * 0.6f, -3.7150235f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_1].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_1].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }



                    if (break_flg[(int)DEF_BREAK_PARTS.PIKURUSU_2])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_2] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_2] = true; Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -2.736192f, 12.074576f + test_spring_y * 0.6f, -2.2085967f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_b_02");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_2] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, -2.736192f, 12.074576f + test_spring_y * 0.6f, -2.2085967f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_2].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_2].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }



                    if (break_flg[(int)DEF_BREAK_PARTS.PIKURUSU_3])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_3] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_3] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 2.1178503f, 12.074576f + test_spring_y * 0.6f, 4.1518726f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_3].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_3].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_f_02");
                        }
                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.PIKURUSU_3] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 2.1178503f, 12.074576f + test_spring_y * 0.6f, 4.1518726f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_3].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_3].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }


                    // CHIZU sits on the body's vertical axis with no x or z offset and takes 0.4
                    // times the lift.
                    if (break_flg[(int)DEF_BREAK_PARTS.CHIZU])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.CHIZU] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.CHIZU] = true;

                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 11.378318f + test_spring_y * 0.4f, 0);
                            obj_parts[(int)DEF_BREAK_PARTS.CHIZU].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.CHIZU].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_f_03");
                        }

                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.CHIZU] = false;
                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 11.378318f + test_spring_y * 0.4f, 0);
                        obj_parts[(int)DEF_BREAK_PARTS.CHIZU].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.CHIZU].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }


                    // HANNBAGU is the last index. BreakPartsCalc clamps break_parts_count to it,
                    // so once every part has left, any further steps touch only this part, which
                    // is already released.
                    if (break_flg[(int)DEF_BREAK_PARTS.HANNBAGU])
                    {
                        if (break_once_flg[(int)DEF_BREAK_PARTS.HANNBAGU] == false)
                        {
                            break_once_flg[(int)DEF_BREAK_PARTS.HANNBAGU] = true;
                            Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 9.5863495f + test_spring_y * 0.2f, 0);
                            obj_parts[(int)DEF_BREAK_PARTS.HANNBAGU].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                            obj_parts[(int)DEF_BREAK_PARTS.HANNBAGU].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);

                            CarBreakPush("_01_br_sofa_a_b_03");
                        }

                    }
                    else
                    {
                        break_once_flg[(int)DEF_BREAK_PARTS.HANNBAGU] = false;

                        Vector3 tmp_local_v = MatrixAdd(h_car_race[i].body_info.m, 0, 9.5863495f + test_spring_y * 0.2f, 0);
                        obj_parts[(int)DEF_BREAK_PARTS.HANNBAGU].transform.localPosition = new Vector3((tmp_local_pos.x + tmp_local_v.x) * 0.01f, (tmp_local_pos.y + tmp_local_v.y) * 0.01f, (tmp_local_pos.z + tmp_local_v.z) * 0.01f);
                        obj_parts[(int)DEF_BREAK_PARTS.HANNBAGU].transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].body_info.m);
                    }
                }

                if (car_body[i] != null)
                {

                    // Each tire takes its position from elements [0..2,3] of tiya_info.m[i] times
                    // 0.01 and its rotation from the same matrix. Rotate then applies extra turns
                    // about the tire's own axes.
                    obj_tire_0.transform.localPosition = new Vector3(h_car_race[i].tiya_info.m[0][0, 3] * 0.01f, h_car_race[i].tiya_info.m[0][1, 3] * 0.01f, h_car_race[i].tiya_info.m[0][2, 3] * 0.01f);
                    obj_tire_0.transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].tiya_info.m[0]);

                    // Front tires 0 and 1 get a yaw of -rot_step * 16 degrees plus a 180 degree
                    // roll; the rear pair below gets only the roll. For example, rot_step 0.5
                    // turns the front tires by -8 degrees.
                    obj_tire_0.transform.Rotate(0, -h_car_race[i].shassi_info.rot_step * 16, 180);
                    // The spin from rot_z comes after the yaw and roll, and Rotate works in local
                    // space by default, so it turns about the already turned x axis.
                    obj_tire_0.transform.Rotate(h_car_race[i].tiya_info.rot_z[0], 0, 0);
                }

                if (car_body[i] != null)
                {
                    obj_tire_1.transform.localPosition = new Vector3(h_car_race[i].tiya_info.m[1][0, 3] * 0.01f, h_car_race[i].tiya_info.m[1][1, 3] * 0.01f, h_car_race[i].tiya_info.m[1][2, 3] * 0.01f);
                    obj_tire_1.transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].tiya_info.m[1]);

                    obj_tire_1.transform.Rotate(0, -h_car_race[i].shassi_info.rot_step * 16, 180);
                    obj_tire_1.transform.Rotate(h_car_race[i].tiya_info.rot_z[1], 0, 0);
                }

                if (car_body[i] != null)
                {
                    obj_tire_2.transform.localPosition = new Vector3(h_car_race[i].tiya_info.m[2][0, 3] * 0.01f, h_car_race[i].tiya_info.m[2][1, 3] * 0.01f, h_car_race[i].tiya_info.m[2][2, 3] * 0.01f);
                    obj_tire_2.transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].tiya_info.m[2]);

                    // The rear tires skip the rot_step yaw that the front pair receives.
                    obj_tire_2.transform.Rotate(0, 0, 180);
                    obj_tire_2.transform.Rotate(h_car_race[i].tiya_info.rot_z[2], 0, 0);
                }

                if (car_body[i] != null)
                {
                    obj_tire_3.transform.localPosition = new Vector3(h_car_race[i].tiya_info.m[3][0, 3] * 0.01f, h_car_race[i].tiya_info.m[3][1, 3] * 0.01f, h_car_race[i].tiya_info.m[3][2, 3] * 0.01f);
                    obj_tire_3.transform.rotation = script_math.Matrix2Quaternion(h_car_race[i].tiya_info.m[3]);

                    obj_tire_3.transform.Rotate(0, 0, 180);
                    obj_tire_3.transform.Rotate(h_car_race[i].tiya_info.rot_z[3], 0, 0);
                }

            }

            // 車のエンジン処理1(移動処理)
            script_hd_ez_car_engine.EzCarEngineMove1();
            // Car 0's pedals are set on every pass after EzCarEngineMove1: no brake and a steady
            // 0.3 accelerator, with no player input involved. The time-over block below overrides
            // both, and EzCarEngineMove2 and Move3 run after these writes.
            h_car_race[0].engine_info.io_brake_usually_rate = 0;
            h_car_race[0].engine_info.io_accel_rate = 0.3f;
            
            if (script_count_down.CountDownDispEndFlg())
            {
                
                // ハンドル
                float handle_hokan = 0;

                // Steering comes from device tilt: the x reading is negated and scaled by 1.25,
                // then clamped to ±H_IO_HANDLE_CONTROLLER_STEER_LIMIT. For example, x = -0.4 gives
                // 0.5 before the clamp.
                handle_hokan = -Input.acceleration.x * 1.25f;

                if (handle_hokan > script_hd_ez_car_engine.H_IO_HANDLE_CONTROLLER_STEER_LIMIT)
                {
                    handle_hokan = script_hd_ez_car_engine.H_IO_HANDLE_CONTROLLER_STEER_LIMIT;
                }
                else if (handle_hokan < -script_hd_ez_car_engine.H_IO_HANDLE_CONTROLLER_STEER_LIMIT)
                {
                    handle_hokan = -script_hd_ez_car_engine.H_IO_HANDLE_CONTROLLER_STEER_LIMIT;
                }

                // The new io_steer_rate comes from CalcTraceIdast1dCalc, given the current value,
                // the clamped target and 100. Before the countdown display ends, io_steer_rate
                // keeps its previous value.
                h_car_race[camera_ctrl_id].engine_info.io_steer_rate = script_math.CalcTraceIdast1dCalc(h_car_race[camera_ctrl_id].engine_info.io_steer_rate, handle_hokan, 100);
            }



            // Uses the same condition that starts game over. From then on, every pass applies full
            // brake, cuts the throttle and stops the looping sounds.
            if (script_time.TimeOverFlgGet() || retire_time>1.8f) {
                h_car_race[0].engine_info.io_brake_usually_rate = 1;
                h_car_race[0].engine_info.io_accel_rate = 0;

                script_AudioSeMuffler.StopGameSe();
                script_AudioSeSkil.StopGameSe();
                script_AudioSeBrake.StopGameSe();

                script_game_se.StopGameSe();

                time_over_time += Time.deltaTime;
                // The fade-out starts once, after the game-over display reports that it has ended.
                if (script_game_over.GameOverDispEndFlg() && !fade_once_flg)
                {
                    fade_once_flg = true;
                    base.StartCoroutine(script_screen_fade.FadeOut());
                }
            }

            // The loop leaves 0.6 s after the fade-out starts; this break is its only exit.
            if (fade_once_flg)
            {
                fade_wait_time += Time.deltaTime;
                if (fade_wait_time > 0.6f)
                {
                    break;
                }
            }



            // Holding keypad 5 re-runs H_Car_Init on car 0 on each pass, placing it at (0, 20,
            // -100) turned 180 and replaying the eat sound.
            if (Input.GetKey(KeyCode.Keypad5))
            {
                Vector3 tmp_dmmy_pos;
                tmp_dmmy_pos.x = 0; tmp_dmmy_pos.y = 20; tmp_dmmy_pos.z = -100;
                H_Car_Init(0, script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(0), 0, 18000, 0, 180, tmp_dmmy_pos);
                script_AudioEat.Play();
            }


            // The sky is moved to camera[0].v on each pass, so it follows that camera position.
            obj_sky.transform.localPosition = camera[0].v;

            //車のエンジン処理2(衝突処理)
            script_hd_ez_car_engine.EzCarEngineMove2();


            // 当たり効果音再生計算
            script_hit_se_effect.H_Gl_Hit_Se_Calc(0);

            // 車のエンジン処理3(衝突後最終計算処理)
            script_hd_ez_car_engine.EzCarEngineMove3();
            // The engine steps run in the order Move1, Move2, hit-sound calculation, Move3 before
            // the yield. Yielding 0 resumes the coroutine on the next frame.
            yield return 0;
        }

        // Restores the frame cap that was lowered to 41 at the start of Calc.
        Application.targetFrameRate = 60;

        base.StartCoroutine(script_score.ScoreOn(false));
        base.StartCoroutine(script_time.TimeOn(false));

        // Exit runs before the asset unload and before Main switches to RANKING.
        Exit();
        Resources.UnloadUnusedAssets();
        script_main.GameModeSet((int)Main.GAME_MODE.RANKING);
        yield return 0;
    }

    /// <summary>
    /// Sets up the session scene. It creates flick input, smoke, sky and popups for every stage,
    /// then per stage the car ids, far clip plane and, on stage 1, the course, hit prefab and car
    /// body. It then binds the twelve break parts to children of car_body[0], disables their
    /// colliders and clears the break, spring and retire state. Those lookups need car_body[0],
    /// which only id G creates.
    /// </summary>
    private void Init()
    {
        script_flick.FlickInit();
        // テスト用
        obj_smoke = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/efarm_kemuri"), new Vector3(0,0,0), Quaternion.Euler(0, 0, 0));
        obj_smoke.name = "obj_smoke";
        // The smoke particles stay stopped until BreakPartsCalc runs past the last part.
        obj_smoke.transform.FindChild("ef_smork").GetComponent<ParticleSystem>().Stop();

        obj_sky = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_SKY"), new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0));
        obj_sky.name = "Obj_SKY";
        // Both popups spawn at the origin; Calc moves them above the car on each pass.
        obj_poteto_10 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_Poteto_10"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
        obj_poteto_30 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_Poteto_30"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));

        if (stage_select_id == 0)
        {
            for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
            {
                script_carRaceUtil.hideCarRaceUtil_Car_Id_Set(i, (int)H_CAR_RACE_UTIL_GAME_TITLE_ID.F);
            }
            // Stage 0 loads no course and sets the far clip plane to 1800; stage 1 sets it to
            // 7000.
            Camera.mainCamera.farClipPlane = 1800;
        }
        else if (stage_select_id == 1)
        {
            for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
            {
                script_carRaceUtil.hideCarRaceUtil_Car_Id_Set(i, (int)H_CAR_RACE_UTIL_GAME_TITLE_ID.G);
            }
            obj_course = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_Course_1"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
            obj_course.name = "Course";
            obj_hit_kabe = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Hit_1"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
            obj_hit_kabe.name = "HitKabe";

            Camera.mainCamera.farClipPlane = 7000;

        }

        // Bodies are created only for id G. An F entry is skipped and stays null, which the null
        // checks in Calc and Exit allow for.
        for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
        {
            if (script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(i) == (int)H_CAR_RACE_UTIL_GAME_TITLE_ID.F)
            {
                continue;
            }
            else if (script_carRaceUtil.hideCarRaceUtil_Car_Id_Get(i) == (int)H_CAR_RACE_UTIL_GAME_TITLE_ID.G)
            {
                car_body[i] = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_Car_Burger"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
                car_body[i].name = "Obj_car_body";
            }

        }


        //パーツ設定
        obj_parts[(int)DEF_BREAK_PARTS.BANZU_UP] = car_body[0].transform.FindChild("_01_br_sofa_a_f_01").gameObject;
        // Each slot is bound to the child whose name Calc later passes to CarBreakPush for that
        // slot.
        obj_parts[(int)DEF_BREAK_PARTS.RETASU_1] = car_body[0].transform.FindChild("_01_br_sofa_a_l_01").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.RETASU_2] = car_body[0].transform.FindChild("_01_br_sofa_a_l_02").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.RETASU_3] = car_body[0].transform.FindChild("_01_br_sofa_a_r_01").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.RETASU_4] = car_body[0].transform.FindChild("_01_br_sofa_a_r_02").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_1] = car_body[0].transform.FindChild("_01_br_sofa_a_l_03").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.TOMATO_2] = car_body[0].transform.FindChild("_01_br_sofa_a_r_03").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_1] = car_body[0].transform.FindChild("_01_br_sofa_a_b_01").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_2] = car_body[0].transform.FindChild("_01_br_sofa_a_b_02").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.PIKURUSU_3] = car_body[0].transform.FindChild("_01_br_sofa_a_f_02").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.CHIZU] = car_body[0].transform.FindChild("_01_br_sofa_a_f_03").gameObject;
        obj_parts[(int)DEF_BREAK_PARTS.HANNBAGU] = car_body[0].transform.FindChild("_01_br_sofa_a_b_03").gameObject;


        //パーツ初期化
        for (int i = 0; i < (int)DEF_BREAK_PARTS.MAX; i++)
        {
            break_once_flg[i] = false;
            break_flg[i] = false;

            // Colliders stay off while the parts ride on the car. BreakPartsCalc turns a part's
            // collider on when it releases that part.
            BoxCollider box_collider = obj_parts[i].transform.GetComponent<BoxCollider>();
            box_collider.enabled = false;

        }
        // break_parts_count restarts at 0, so the next session releases from BANZU_UP again.
        break_parts_flg = false;
        break_parts_count = 0;
        break_parts_wait_flame = 0;
        break_parts_kazu = 0;
        break_parts_kazu_count = 0;

        dart_time = 0;
        test_spring_y = 0;
        test_spring_p = 0;
        test_spring_power = 0;

        retire_flg = false;
        retire_time = 0;

        // The default step of 12 gives 13 frames per part. The wrong-way check in Calc lowers it
        // to 2.
        break_parts_wait_flame_max = 12;
    }

    //車初め(ギア含む)
    private void H_Car_Init(int ctrl_id, int car_id, int car_type, float distance, float center_line_length, float rot_correction_add, Vector3 pos)
    {
        // Loads the formation values for car_id, then sets tires, chassis and gear type and
        // applies rotation and position while the IO flag is off, before turning it back on.
        // EzCarEngineChassiInfoSet must come before CalcTireMaxSliceAngle, which reads the width
        // and wheelbase it stores. Calc calls this at setup and again on each pass while keypad 5
        // is held.
        float tire_width, tire_wheel_base, radius, tire_tread;
        float width, wheel_base;
        float body_w, body_hf, body_hb;
        script_formation.CarRaceCarFormationTblGet(car_id, out tire_width, out tire_wheel_base, out radius, out tire_tread, out width, out wheel_base, out body_w, out body_hf, out body_hb);

        script_hd_ez_car_engine.EzCarEngineTireInfoSet(ctrl_id, radius, tire_width, tire_wheel_base, tire_tread);     // タイヤサイズ等の情報セット
        // Chassis sizes are multiplied by UNITY_SCALE here, while the tire values go to
        // EzCarEngineTireInfoSet unscaled.
        EzCarEngineChassiInfoSet(ctrl_id, width * UNITY_SCALE, wheel_base * UNITY_SCALE, body_w * UNITY_SCALE, body_hf * UNITY_SCALE, body_hb * UNITY_SCALE);     // シャシー情報セット
        script_hd_ez_car_engine.EzCarEngineAtMtSet(ctrl_id, 0);                                                       // ギアタイプをセットする
        script_hd_ez_car_engine.EzCarEngineIoFlgOff(ctrl_id);                                                         // IOフラグを落とし、試合開始まで動かないようにしておく
        script_hd_ez_car_engine.EzCarEngineInfoReflection_Test(ctrl_id, 0, 0, 0, rot_correction_add, pos); // 各種情報を車に反映		
        script_car_race_camera.H_Car_Race_Camera_On(0);                                                             // カメラ有効
        script_suspension.H_Car_Race_Suspension_Set(0);                                                               // サスペンションセット
        // The two maximum slice angles come from the wheelbase, the width and
        // minimum_turning_radius. They are written straight into the stored tiya_info through out
        // parameters, which works because an array element is a variable.
        script_math.CalcTireMaxSliceAngle(0, h_car_race[ctrl_id].shassi_info.wheelbase, h_car_race[ctrl_id].shassi_info.width, h_car_race[ctrl_id].control_info.minimum_turning_radius, out h_car_race[ctrl_id].tiya_info.max_slice_angle_inside, out h_car_race[ctrl_id].tiya_info.max_slice_angle_outside);// タイヤ回転角度計算
        script_hd_ez_car_engine.EzCarEngineIoFlgOn(ctrl_id);                                                          // IOフラグセット
        script_hd_ez_car_engine.EzCarEngineConnectionModeSet(ctrl_id, false);                                        // 車同士の連結モードセット
    }

    /// <summary>
    /// Destroys the car bodies, which takes their part children with them, all pickup objects, and
    /// the sky, course, hit, smoke and popup objects. Each one is null-checked, so fields never
    /// filled on a stage are skipped.
    /// </summary>
    private void Exit()
    {
        for (int i = 0; i < (int)H_CAR_RACE_CTRL_CAR.MAX; i++)
        {
            if (car_body[i] != null)
            {
                Destroy(car_body[i]);
            }
        }

        for (int i = 0; i < (int)DEF_POTETO_TBL.MAX; i++)
        {
            if (poteto_tbl[i].obj != null)
            {
                Destroy(poteto_tbl[i].obj);
            }
        }
        if (obj_sky != null) { Destroy(obj_sky); }

        if (obj_course != null) { Destroy(obj_course); }

        if (obj_hit_kabe != null) { Destroy(obj_hit_kabe); }

        if (obj_smoke != null)
        {
            Destroy(obj_smoke);
        }
        if (obj_poteto_10 != null)
        {
            Destroy(obj_poteto_10);
        }
        if (obj_poteto_30 != null)
        {
            Destroy(obj_poteto_30);
        }
    }

    /// <summary>
    /// Clears big_flg on all 86 entries, writes a fixed position for each one, marks ten entries as
    /// big, and spawns one Obj_Poteto per entry.
    /// </summary>
    private void PotetoInit()
    {
        for (int i = 0; i < (int)DEF_POTETO_TBL.MAX; i++)
        {
            poteto_tbl[i].big_flg = false;
        }

        poteto_tbl[0].v = new Vector3(-253.8f, 10, -1.1f);
        poteto_tbl[1].v = new Vector3(-355.0f, 10, -1.1f);
        poteto_tbl[2].v = new Vector3(-470.7f, 10, -1.1f);
        poteto_tbl[3].v = new Vector3(-929.0f, 10, -35.0f);
        poteto_tbl[4].v = new Vector3(-1009.0f, 10, -35.0f);
        poteto_tbl[5].v = new Vector3(-1088.0f, 10, -35.0f);
        poteto_tbl[6].v = new Vector3(-1542.0f, 10, -35.0f);
        poteto_tbl[7].v = new Vector3(-1680.0f, 10, -51.0f);
        poteto_tbl[8].v = new Vector3(-1822.0f, 10, -88.0f);
        poteto_tbl[9].v = new Vector3(-2319.0f, 10, -534.0f);
        poteto_tbl[10].v = new Vector3(-2341.0f, 10, -633.0f);
        poteto_tbl[11].v = new Vector3(-2319.4f, 10, -737.1f);
        poteto_tbl[12].v = new Vector3(-2183.8f, 10, -927.3f);
        poteto_tbl[13].v = new Vector3(-2097.3f, 10, -974.0f);
        poteto_tbl[14].v = new Vector3(-1991.0f, 10, -1000.0f);
        poteto_tbl[15].v = new Vector3(-1750.0f, 10, -1033.0f);
        poteto_tbl[16].v = new Vector3(-1670.0f, 10, -1022.0f);
        poteto_tbl[17].v = new Vector3(-1554.0f, 10, -1006.0f);
        poteto_tbl[18].v = new Vector3(-1366.3f, 18.1f, -979.9f);
        poteto_tbl[19].v = new Vector3(-1093.0f, 38, -953.0f);
        poteto_tbl[20].v = new Vector3(-868.0f, 66.1f, -968.0f);
        poteto_tbl[21].v = new Vector3(-815.2f, 74.2f, -992.3f);
        poteto_tbl[22].v = new Vector3(-756.8f, 83.0f, -1019.9f);
        // big_flg is set right after its entry's position. Entries that are not marked keep the
        // false from the loop above.
        poteto_tbl[23].v = new Vector3(-655.6f, 108.0f, -1109.5f); poteto_tbl[23].big_flg = true;
        poteto_tbl[24].v = new Vector3(-427.1f, 176.3f, -1369.5f);
        poteto_tbl[25].v = new Vector3(-374.2f, 186.2f, -1429.1f);
        poteto_tbl[26].v = new Vector3(-324.6f, 198.4f, -1490.1f);
        poteto_tbl[27].v = new Vector3(53.2f, 279.0f, -2011.5f);
        poteto_tbl[28].v = new Vector3(96.0f, 282.6f, -2052.1f);
        poteto_tbl[29].v = new Vector3(160.6f, 289.0f, -2106.3f);
        poteto_tbl[30].v = new Vector3(225.2f, 299.6f, -2150.0f); poteto_tbl[30].big_flg = true;
        poteto_tbl[31].v = new Vector3(998.0f, 371.1f, -2185.0f);
        poteto_tbl[32].v = new Vector3(1051.4f, 373.5f, -2186.1f);
        poteto_tbl[33].v = new Vector3(1121.1f, 378.4f, -2187.6f);
        poteto_tbl[34].v = new Vector3(1205.9f, 383.2f, -2174.2f);
        poteto_tbl[35].v = new Vector3(1315.0f, 388.4f, -2157.1f); poteto_tbl[35].big_flg = true;
        poteto_tbl[36].v = new Vector3(1903.0f, 384.4f, -963.0f);
        poteto_tbl[37].v = new Vector3(1821.0f, 377.9f, -921.0f);
        poteto_tbl[38].v = new Vector3(1732.7f, 368.5f, -886.2f);
        poteto_tbl[39].v = new Vector3(1661.0f, 360.3f, -863.7f);
        poteto_tbl[40].v = new Vector3(1569.0f, 350.1f, -854.0f);
        poteto_tbl[41].v = new Vector3(1475.0f, 339.3f, -882.0f);
        poteto_tbl[42].v = new Vector3(1375.0f, 324.0f, -916.0f); poteto_tbl[42].big_flg = true;
        poteto_tbl[43].v = new Vector3(859.6f, 239.5f, -885.7f);
        poteto_tbl[44].v = new Vector3(785.1f, 228.3f, -862.3f);
        poteto_tbl[45].v = new Vector3(710.4f, 212.9f, -820.4f);
        poteto_tbl[46].v = new Vector3(645.0f, 199.4f, -778.0f); poteto_tbl[46].big_flg = true;
        poteto_tbl[47].v = new Vector3(394.2f, 158.9f, -528.8f);
        poteto_tbl[48].v = new Vector3(366.1f, 154.7f, -484.4f);
        poteto_tbl[49].v = new Vector3(335.7f, 150.5f, -436.5f);
        poteto_tbl[50].v = new Vector3(308.3f, 147.4f, -393.2f);
        poteto_tbl[51].v = new Vector3(292.1f, 144.9f, -351.1f);
        poteto_tbl[52].v = new Vector3(274.5f, 142.5f, -304.7f);
        poteto_tbl[53].v = new Vector3(257.2f, 140.8f, -221.6f);
        poteto_tbl[54].v = new Vector3(258.4f, 140.6f, -169.7f);
        poteto_tbl[55].v = new Vector3(259.4f, 140.6f, -125.5f);
        poteto_tbl[56].v = new Vector3(260.6f, 140.6f, -75.5f);
        poteto_tbl[57].v = new Vector3(261.8f, 140.3f, -23.0f);
        poteto_tbl[58].v = new Vector3(263.0f, 140.4f, 30.0f);
        poteto_tbl[59].v = new Vector3(264.2f, 140.4f, 83.7f);
        poteto_tbl[60].v = new Vector3(264.2f, 140.0f, 83.7f);
        poteto_tbl[61].v = new Vector3(265.6f, 140.0f, 142.6f);
        poteto_tbl[62].v = new Vector3(266.7f, 140.0f, 191.8f); poteto_tbl[62].big_flg = true;
        poteto_tbl[63].v = new Vector3(830.0f, 99.0f, 1094.0f);
        poteto_tbl[64].v = new Vector3(928.2f, 92.0f, 1108.2f);
        poteto_tbl[65].v = new Vector3(1016.3f, 86.3f, 1120.9f);
        poteto_tbl[66].v = new Vector3(1066.0f, 81.7f, 1128.0f);
        poteto_tbl[67].v = new Vector3(1385.9f, 56.7f, 1168.9f);
        poteto_tbl[68].v = new Vector3(1444.4f, 51.0f, 1149.4f);
        poteto_tbl[69].v = new Vector3(1487.4f, 48.2f, 1128.9f);
        poteto_tbl[70].v = new Vector3(1612.5f, 32.5f, 947.4f);
        poteto_tbl[71].v = new Vector3(1654.0f, 28.0f, 886.1f);
        poteto_tbl[72].v = new Vector3(1685.2f, 24.6f, 820.6f); poteto_tbl[72].big_flg = true;
        poteto_tbl[73].v = new Vector3(1727.5f, 10.9f, 509.2f);
        poteto_tbl[74].v = new Vector3(1704.1f, 10.9f, 447.4f);
        poteto_tbl[75].v = new Vector3(1678.1f, 10.9f, 404.4f);
        poteto_tbl[76].v = new Vector3(1481.9f, 10.9f, 201.2f);
        poteto_tbl[77].v = new Vector3(1343.8f, 11.5f, 93.2f); poteto_tbl[77].big_flg = true;
        poteto_tbl[78].v = new Vector3(1418.8f, 11.5f, 151.9f);
        poteto_tbl[79].v = new Vector3(968.2f, 11.1f, 8.9f);
        poteto_tbl[80].v = new Vector3(890.3f, 11.1f, 7.2f);
        poteto_tbl[81].v = new Vector3(828.6f, 11.1f, 6.9f);
        poteto_tbl[82].v = new Vector3(762.8f, 11.1f, 7.7f);
        poteto_tbl[83].v = new Vector3(694.1f, 11.1f, 8.5f);
        poteto_tbl[84].v = new Vector3(610.5f, 11.1f, 9.5f); poteto_tbl[84].big_flg = true;
        poteto_tbl[85].v = new Vector3(352.0f, 10.0f, 6.0f); poteto_tbl[85].big_flg = true;

        //ぽてとを配置していく
        for (int i = 0; i < (int)DEF_POTETO_TBL.MAX; i++)
        {
            // Each instance is named OBJ_POTETO_ plus its index and starts displayable.
            poteto_tbl[i].obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Obj_Poteto"), new Vector3(poteto_tbl[i].v.x, poteto_tbl[i].v.y, poteto_tbl[i].v.z), Quaternion.Euler(0, 0, 0));
            poteto_tbl[i].obj.name = "OBJ_POTETO_" + i;
            poteto_tbl[i].disp_flg = true;
            if (poteto_tbl[i].big_flg)
            {
                // Big entries are scaled to 40 by 40 and raised 10 units. Their table position
                // stays unchanged, so PotetoCalc still measures pickup distance from the unraised
                // point.
                poteto_tbl[i].obj.transform.localScale = new Vector3(40.0f, 40.0f, 0.001f);
                poteto_tbl[i].obj.transform.localPosition = new Vector3(poteto_tbl[i].obj.transform.localPosition.x, poteto_tbl[i].obj.transform.localPosition.y + 10, poteto_tbl[i].obj.transform.localPosition.z);
            }
        }
    }

    //ぽてと計算
    private void PotetoCalc()
    {
        // Turns every remaining pickup to face the active camera and collects those near car 0,
        // adding 10 or 30 to score and starting the matching popup. The Camera_left lookup runs on
        // every call, so DiveCamera needs that child even while the main camera is in use.
        GameObject obj = DiveCamera.transform.FindChild("Camera_left").gameObject;

        //現在位置
        Vector3 car_pos;
        // Car 0's position comes from elements [0..2,3] of its body_info.m.
        car_pos.x = h_car_race[0].body_info.m[0, 3];
        car_pos.y = h_car_race[0].body_info.m[1, 3];
        car_pos.z = h_car_race[0].body_info.m[2, 3];

        // 車がポテトに近づくと取得
        for (int po = 0; po < (int)DEF_POTETO_TBL.MAX; po++)
        {
            if (poteto_tbl[po].disp_flg)
            {
                if (!dive_camera_use_flg)
                {
                    poteto_tbl[po].obj.transform.rotation = Camera.mainCamera.transform.rotation;
                }
                else{
                    poteto_tbl[po].obj.transform.rotation = obj.transform.rotation;
                }

                // A pickup is taken only when both tests pass: CalcLength2d under 21 and
                // CalcLength3d under 41.
                if (script_math.CalcLength2d(car_pos, poteto_tbl[po].v) < 21.0f && script_math.CalcLength3d(car_pos, poteto_tbl[po].v) < 41.0f)
                {
                    script_AudioEat.Play();
                    // Taken pickups are deactivated but not destroyed; Exit destroys them when the
                    // session ends.
                    poteto_tbl[po].obj.SetActiveRecursively(false);

                    if (poteto_tbl[po].big_flg == false)
                    {
                        score += 10;
                        poteto_10_disp_flg = true;
                        poteto_10_disp_time = 0;
                    }
                    else
                    {
                        // A big pickup cancels any 10-point popup still showing, so only the
                        // 30-point popup is visible.
                        score += 30;
                        poteto_10_disp_flg = false;
                        obj_poteto_10.SetActiveRecursively(false);
                        poteto_30_disp_flg = true;
                        poteto_30_disp_time = 0;
                    }

                    // The score display is updated with the running total after each pickup.
                    script_score.ScoreSet(score);

                    // Once disp_flg is false, the entry is skipped by both the facing and the
                    // distance checks for the rest of the session.
                    poteto_tbl[po].disp_flg = false;
                }
            }
        }
    }

    /// <summary>
    /// Multiplies (x, y, z) by the upper-left 3x3 of m and ignores its fourth column, so the result
    /// is an offset rotated into world axes with no translation; callers add the car position
    /// themselves. With an identity m, the input comes back unchanged. With a 90 degree turn about
    /// y, a local (1, 0, 0) becomes (0, 0, -1).
    /// </summary>
    private Vector3 MatrixAdd(Matrix4x4 m, float x, float y, float z)
    {
        Vector3 ans;
        ans.x = m[0, 0] * x + m[0, 1] * y + m[0, 2] * z;
        ans.y = m[1, 0] * x + m[1, 1] * y + m[1, 2] * z;
        ans.z = m[2, 0] * x + m[2, 1] * y + m[2, 2] * z;

        return ans;
    }

    // パーツとぶ方向設定
    private void CarBreakPush(string name)
    {
        // Launches the named child of car_body[0]. Its velocity is car 0's (center - center_old)
        // times 45 plus 70 upward, and each angular velocity axis gets a random value between -100
        // and 10. For example, a centre difference of (0.5, 0, 0) gives a velocity of (22.5, 70,
        // 0).
        int i = 0;

        Rigidbody rigidbody = car_body[i].transform.FindChild(name).transform.GetComponent<Rigidbody>();
        rigidbody.velocity = new Vector3((h_car_race[i].shassi_info.center.x - h_car_race[i].shassi_info.center_old.x) * 45, (h_car_race[i].shassi_info.center.y - h_car_race[i].shassi_info.center_old.y) * 45 + 70, (h_car_race[i].shassi_info.center.z - h_car_race[i].shassi_info.center_old.z) * 45);
        rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-100f, 10f), UnityEngine.Random.Range(-100f, 10f), UnityEngine.Random.Range(-100f, 10f));
    }

    /// <summary>
    /// Stores a negative launch power proportional to speed_km_max_rate, which the spring step in
    /// Calc uses at its next landing; a car at rest lands within two frames. A rate of 1 gives
    /// -0.52 and three bounces. A rate below about 0.911 gives a power that is zeroed after one
    /// bounce.
    /// </summary>
    public void TestSpringOn()
    {
        test_spring_power = h_car_race[0].shassi_info.speed_km_max_rate * -0.52f;
    }

    //パーツ吹き飛ばしフラグセット
    public void BreakPartsFlgOn(int kazu)
    {
        // Starts a release sequence of kazu steps unless the wrong-way release has happened or a
        // sequence is already running. A refused call is dropped, not queued, and each step
        // releases the part at break_parts_count, continuing from where the previous sequence
        // stopped.
        if (gyaku_break_once_flg == false)
        {
            if (break_parts_flg == false)
            {
                break_parts_flg = true;
                break_parts_kazu = kazu;
                break_parts_kazu_count = 0;
            }
        }
    }

    //パーツ吹き飛ばし計算
    private void BreakPartsCalc()
    {
        // Advances a running sequence by one frame. On a step's second frame, the current part is
        // released: its flag is set, its collider enabled and the fire sound played. When the
        // frame count passes break_parts_wait_flame_max, the step ends and the next part becomes
        // current. With the default 12, frames 1 to 13 form one step, so kazu 1 releases exactly
        // one part.
        if (break_parts_flg)
        {
            break_parts_wait_flame++;

            //パーツを出す
            if (break_parts_wait_flame == 2)
            {
                break_flg[break_parts_count] = true;

                BoxCollider box_collider = obj_parts[break_parts_count].transform.GetComponent<BoxCollider>();
                box_collider.enabled = true;
                script_AudioFire.Play();
            }


            if (break_parts_wait_flame > break_parts_wait_flame_max)
            {
                break_parts_wait_flame = 0;
                break_parts_count++;
                // Running past the last index clamps the count to HANNBAGU, starts the smoke and
                // sets retire_flg. Every later step runs this same branch again.
                if (break_parts_count > (int)DEF_BREAK_PARTS.HANNBAGU)
                {
                    break_parts_count = (int)DEF_BREAK_PARTS.HANNBAGU;

                    obj_smoke.transform.FindChild("ef_smork").GetComponent<ParticleSystem>().Play();

                    retire_flg = true;

                }

                break_parts_kazu_count++;
                // The sequence stops after kazu steps. With kazu 16 from the wrong-way check,
                // steps 13 to 16 only repeat the release of the clamped last part.
                if (break_parts_kazu_count >= break_parts_kazu)
                {
                    break_parts_flg = false;
                }
            }
        }
    }
}
