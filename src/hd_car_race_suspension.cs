/*
 * Runs one step of a per-car suspension that moves four body nodes as damped springs hanging from
 * four anchor points on the chassis, then builds the body's rotation-and-translation matrix from
 * those nodes. Awake caches the helper scripts. H_Car_Race_Suspension_Set copies six spring tuning
 * values into the car's body_info, and H_Car_Race_Suspension reads them on every call. All per-car
 * state lives in script_game.h_car_race[ctrl_id], so node positions, velocities and shake
 * accumulators carry over between calls. Brake, accel and gear-shift offsets are added to the
 * nodes only while the body matrix is built, then removed.
 */
using UnityEngine;

public class hd_car_race_suspension : MonoBehaviour 
{
	private Math		script_math;
	private GameModeGame		script_game;
	private hd_ez_car_engine	script_hd_ez_car_engine;
	private hd_car_race_camera		script_car_race_camera;

	/// <summary>
	/// One point per wheel on the upper and lower travel limits, indexed like
	/// body_info.shassi_node. Both arrays are rebuilt at the start of every H_Car_Race_Suspension
	/// call, before the wheel loop reads them.
	/// </summary>
	Vector3[]	tmp_local_sus_node_max	= new Vector3[4];
	Vector3[]	tmp_local_sus_node_min	= new Vector3[4];

	void Awake() 
	{
		// Later calls use these fields without null checks, so the camera components and the
		// ScriptGame object must already exist when Awake runs.
		script_math		= Camera.mainCamera.GetComponent<Math>();
		script_game		= GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		script_hd_ez_car_engine		= Camera.mainCamera.GetComponent<hd_ez_car_engine>();
		script_car_race_camera		= Camera.mainCamera.GetComponent<hd_car_race_camera>();
	}

	/// <summary>
	/// Advances one car's suspension by one step, in a fixed order. First the anchors and limit
	/// points are rebuilt from the chassis matrix. Each node is then integrated, pulled toward
	/// spring length, clamped between the limits, and given a velocity from its displacement. Next,
	/// drift, brake, accel and shift offsets tilt the nodes and the body matrix is built from them.
	/// Last, the brake, accel and shift offsets are taken off again.
	/// </summary>
	public void H_Car_Race_Suspension(int ctrl_id)
	{
		int				loop_cnt;
		Vector3			work_vec0;
		Vector3			work_vec1;
		Vector3			work_vec2;
		Vector3			work_vec3;
		Vector3			work_nml;
		Vector3			work_vec4;
		Vector3			work_vec5;
		int[]			work_loop_flg	= new int[4];

		// サスペンションのスプリング長
		float			work_spring_length;

		float			work_sus_rad;
		float			work_sus_rad_add;
		float			work_sus_rad_limit;
		Vector3			work_sus_vec;

		Matrix4x4		work_m0;

		// 車の「シャシ」縦の長さが判る。
		float base_rad	= script_game.h_car_race[ctrl_id].shassi_info.default_length[0] * 0.5f;
		// Half of each chassis length. default_length[0] spreads the anchors along matrix column 0
		// and default_length[1] along column 2. For example, lengths 2 and 4 put each anchor 1
		// unit sideways and 2 units along column 2 from the scaled center.
		float base_rad2	= script_game.h_car_race[ctrl_id].shassi_info.default_length[1] * 0.5f;

		// 「ボディ」を支える「シャシ」の中心点。車体のセンターに設置されている。
		work_vec0.x	= script_game.h_car_race[ctrl_id].shassi_info.center.x * 0.3f;
		// The anchors are offset from the center scaled by 0.3, not from shassi_info.center
		// itself. The body matrix translation further down uses the unscaled center.
		work_vec0.y	= script_game.h_car_race[ctrl_id].shassi_info.center.y * 0.3f;
		work_vec0.z	= script_game.h_car_race[ctrl_id].shassi_info.center.z * 0.3f;

		// フロントの「シャシ」ノード（前方二箇所）
		work_vec1.x	= work_vec0.x + script_game.h_car_race[ctrl_id].shassi_info.m[0,2] * base_rad2;
		work_vec1.y	= work_vec0.y + script_game.h_car_race[ctrl_id].shassi_info.m[1,2] * base_rad2;
		work_vec1.z	= work_vec0.z + script_game.h_car_race[ctrl_id].shassi_info.m[2,2] * base_rad2;

		// リアの「シャシ」ノード（後方二箇所）
		work_vec2.x	= work_vec0.x + script_game.h_car_race[ctrl_id].shassi_info.m[0,2] * -base_rad2;
		work_vec2.y	= work_vec0.y + script_game.h_car_race[ctrl_id].shassi_info.m[1,2] * -base_rad2;
		work_vec2.z	= work_vec0.z + script_game.h_car_race[ctrl_id].shassi_info.m[2,2] * -base_rad2;

		// 「ボディ」の回転行列を「シャシ」の回転行列からコピー
		work_m0	= script_game.h_car_race[ctrl_id].shassi_info.m;

		// 「ボディ」の中心位置を決める。
		work_m0[0,3]	= work_vec0.x;
		work_m0[1,3]	= work_vec0.y;
		work_m0[2,3]	= work_vec0.z;

		// 回転行列から「ボディ」のフロント、リア、右、左の位置決め
		work_vec3.x	= script_game.h_car_race[ctrl_id].shassi_info.m[0,0] * base_rad;
		// Column 0 of the chassis matrix times the half-width. Each anchor adds or subtracts it,
		// so nodes 0 and 2 sit on the +column-0 side and nodes 1 and 3 on the other side.
		work_vec3.y	= script_game.h_car_race[ctrl_id].shassi_info.m[1,0] * base_rad;
		work_vec3.z	= script_game.h_car_race[ctrl_id].shassi_info.m[2,0] * base_rad;

		// ボディの「サスペンション」の四つのノード位置を求める。
		// 前輪右。
		script_game.h_car_race[ctrl_id].body_info.shassi_node[0].x	= work_vec1.x + work_vec3.x;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[0].y	= work_vec1.y + work_vec3.y;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[0].z	= work_vec1.z + work_vec3.z;

		// 前輪左。
		script_game.h_car_race[ctrl_id].body_info.shassi_node[1].x	= work_vec1.x - work_vec3.x;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[1].y	= work_vec1.y - work_vec3.y;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[1].z	= work_vec1.z - work_vec3.z;

		// 後輪右。
		script_game.h_car_race[ctrl_id].body_info.shassi_node[2].x	= work_vec2.x + work_vec3.x;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[2].y	= work_vec2.y + work_vec3.y;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[2].z	= work_vec2.z + work_vec3.z;

		// 後輪左。シャシ頂点と指し位置
		script_game.h_car_race[ctrl_id].body_info.shassi_node[3].x	= work_vec2.x - work_vec3.x;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[3].y	= work_vec2.y - work_vec3.y;
		script_game.h_car_race[ctrl_id].body_info.shassi_node[3].z	= work_vec2.z - work_vec3.z;

		// サスペンションのスプリング長を求める。
		if(!script_game.h_car_race[ctrl_id].tiya_info.jump_flg){
			work_spring_length	= script_game.h_car_race[ctrl_id].body_info.suspension_spring_length;
		} else {
			// ジャンプ中。
			work_spring_length	= script_game.h_car_race[ctrl_id].body_info.suspension_spring_length * 0.62f;
		}

		// サスペンションのある平面の法線ベクトルの端の先端。
		work_vec5.x	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x + script_game.h_car_race[ctrl_id].shassi_info.average_nml.x * 20.0f;
		work_vec5.y	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2].y + script_game.h_car_race[ctrl_id].shassi_info.average_nml.y * 20.0f;
		work_vec5.z	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z + script_game.h_car_race[ctrl_id].shassi_info.average_nml.z * 20.0f;

		// サスペンションの変更制限ライン。
		// サスペンションの変更制限ライン y + で最大制限ライン。
		work_sus_vec.x	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.x * script_game.h_car_race[ctrl_id].body_info.suspension_limit_max;
		// Both limit sets are the anchors shifted along the averaged chassis normal, by
		// suspension_limit_max here and suspension_limit_min below. For example, with normal
		// (0,1,0), anchor y 0.5, max 0.2 and min -0.3, the limit points sit at y 0.7 and y 0.2.
		work_sus_vec.y	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.y * script_game.h_car_race[ctrl_id].body_info.suspension_limit_max;
		work_sus_vec.z	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.z * script_game.h_car_race[ctrl_id].body_info.suspension_limit_max;
		tmp_local_sus_node_max[0]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[0] + work_sus_vec;
		tmp_local_sus_node_max[1]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[1] + work_sus_vec;
		tmp_local_sus_node_max[2]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[2] + work_sus_vec;
		tmp_local_sus_node_max[3]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[3] + work_sus_vec;

		// サスペンションの変更制限ライン y - で最小制限ライン。
		work_sus_vec.x	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.x * script_game.h_car_race[ctrl_id].body_info.suspension_limit_min;
		work_sus_vec.y	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.y * script_game.h_car_race[ctrl_id].body_info.suspension_limit_min;
		work_sus_vec.z	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.z * script_game.h_car_race[ctrl_id].body_info.suspension_limit_min;
		tmp_local_sus_node_min[0]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[0] + work_sus_vec;
		tmp_local_sus_node_min[1]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[1] + work_sus_vec;
		tmp_local_sus_node_min[2]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[2] + work_sus_vec;
		tmp_local_sus_node_min[3]	= script_game.h_car_race[ctrl_id].body_info.shassi_node[3] + work_sus_vec;

		// ボディの「サスペンション」の４輪のノード座標計算
		for(loop_cnt=0;loop_cnt<4;loop_cnt++){
			// サスペンションのノードの移動。前回フレーム通過点から現在フレーム通過点。
			script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt]	= script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt] + script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt];

			// サスペンションの頂点から馬脚までの距離を保つよう位置を計算せよ。
			work_vec0	= script_game.h_car_race[ctrl_id].body_info.shassi_node[loop_cnt];
			// Takes the node already moved by the previous step's node_v, its anchor, the rest
			// length and suspension_spring_equ_rate. The first output replaces node_now.
			script_math.CalcNodeEqualizationSoft(script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt],work_vec0,work_spring_length,script_game.h_car_race[ctrl_id].body_info.suspension_spring_equ_rate,out work_vec1,out work_vec2);
			script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt]	= work_vec1;
			work_vec0	= work_vec2;

			// ボディの「シャシ」からサスペンションを繋げる「シャシ」の四隅に置いて、スプリングの長さの位置計算。

			// ボディの「シャシ」からサスペンションが伸び切り以上の伸びをチェック。
			work_vec4.x	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.x * -1;
			work_vec4.y	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.y * -1;
			work_vec4.z	= script_game.h_car_race[ctrl_id].shassi_info.average_nml.z * -1;

			// Upper-limit test: the upper limit point, the node and the chassis normal go to
			// CalcTriangle3DWrongSideOutNormal. When it returns 1, the node is replaced by
			// CalcPlateNodePerpendicular's result for that same point and normal.
			work_loop_flg[loop_cnt]	= 	script_math.CalcTriangle3DWrongSideOutNormal(tmp_local_sus_node_max[loop_cnt],script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt],script_game.h_car_race[ctrl_id].shassi_info.average_nml);
			if(work_loop_flg[loop_cnt] == 1){
				script_math.CalcPlateNodePerpendicular(script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt],out work_vec5,tmp_local_sus_node_max[loop_cnt],script_game.h_car_race[ctrl_id].shassi_info.average_nml);
				script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt]	= work_vec5;
			}
			// The lower-limit test runs on the node as left by the upper test and uses the
			// reversed normal. The replacement point is still computed with the unreversed normal
			// through the lower limit point.
			work_loop_flg[loop_cnt]	= 	script_math.CalcTriangle3DWrongSideOutNormal(tmp_local_sus_node_min[loop_cnt],script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt],work_vec4);
			if(work_loop_flg[loop_cnt] == 1){
				script_math.CalcPlateNodePerpendicular(script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt],out work_vec5,tmp_local_sus_node_min[loop_cnt],script_game.h_car_race[ctrl_id].shassi_info.average_nml);
				script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt]	= work_vec5;
			}

			// The new velocity is this step's displacement, after the spring and limit
			// corrections, scaled by suspension_attenuation_rate, plus a push of
			// suspension_tension_rate along the chassis normal. Rear nodes 2 and 3 get 0.002 more
			// push. For example, with displacement y 0.1, attenuation 0.9, tension 0.01 and normal
			// (0,1,0), the front gets v.y 0.1 and the rear gets 0.102.
			if(loop_cnt == 0 || loop_cnt == 1){
				// サスペンションの計算。
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].x = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].x - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].x) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[0] * script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate;
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].y = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].y - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].y) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[1] * script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate;
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].z = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].z - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].z) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[2] * script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate;
			} else {
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].x = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].x - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].x) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[0] * (script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate + 0.0020f);
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].y = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].y - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].y) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[1] * (script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate + 0.0020f);
				script_game.h_car_race[ctrl_id].body_info.node_v[loop_cnt].z = (script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt].z - script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt].z) * script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate + script_game.h_car_race[ctrl_id].shassi_info.average_nml[2] * (script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate + 0.0020f);
			}

			// node_old is stored only after the velocity has used it, so the next step measures
			// displacement from this corrected position. The offsets added after the loop never
			// reach node_old.
			script_game.h_car_race[ctrl_id].body_info.node_old[loop_cnt]	= script_game.h_car_race[ctrl_id].body_info.node_now[loop_cnt];
		}

		// Drift Side Shake Check
		if(script_game.h_car_race[ctrl_id].car_type == 0){
			// for My Car
			work_sus_rad_add	= script_hd_ez_car_engine.H_MY_CAR_DRIFT_SIDE_SHAKE_RATE * 0.65f;
			work_sus_rad_limit	= script_hd_ez_car_engine.H_MY_CAR_DRIFT_SIDE_SHAKE_LIMIT * 0.65f;
		} else {
			work_sus_rad_add	= script_hd_ez_car_engine.H_TERGET_CAR_DRIFT_SIDE_SHAKE_RATE * 0.65f;
			work_sus_rad_limit	= script_hd_ez_car_engine.H_TERGET_CAR_DRIFT_SIDE_SHAKE_LIMIT * 0.65f;
		}
		// The lean is the gap between rot_answer and rot, each passed through
		// CalcAngleNormalize180, with the difference passed through it once more, then multiplied
		// by the rate. It is forced to zero when the car is not drifting.
		work_sus_rad		= script_math.CalcAngleNormalize180(
			script_math.CalcAngleNormalize180(script_game.h_car_race[ctrl_id].shassi_info.rot_answer) -
			script_math.CalcAngleNormalize180(script_game.h_car_race[ctrl_id].shassi_info.rot)
						 ) * work_sus_rad_add;
		if(!script_game.h_car_race[ctrl_id].shassi_info.drift_flg){
			work_sus_rad	= 0.0f;
		}
		// The lean is clamped to ±limit before the 0.075 scale. For example, with rate 0.01, limit
		// 0.1 and a gap of 20, the value 0.2 clamps to 0.1, and the nodes move by 0.0075.
		if(work_sus_rad > work_sus_rad_limit){
			work_sus_rad	= work_sus_rad_limit;
		} else 
		if(work_sus_rad < -work_sus_rad_limit){
			work_sus_rad	= -work_sus_rad_limit;
		}
		work_sus_rad		*= 0.075f;
		// Nodes 0 and 2 drop and nodes 1 and 3 rise by the same amount, rolling the body sideways.
		// Unlike the brake, accel and shift offsets, this offset is not subtracted at the end, so
		// it stays in node_now for the next step.
		script_game.h_car_race[ctrl_id].body_info.node_now[0].y	-= work_sus_rad;
		script_game.h_car_race[ctrl_id].body_info.node_now[2].y	-= work_sus_rad;
		script_game.h_car_race[ctrl_id].body_info.node_now[1].y	+= work_sus_rad;
		script_game.h_car_race[ctrl_id].body_info.node_now[3].y	+= work_sus_rad;

		// Car Bodyの上下左右の傾きをシミュレーションする
		if(script_game.h_car_race[ctrl_id].car_type == 0){
			// Brakeを踏んだ時と離した時の影響。車の重心が前にあるので、Brakeをすると車体が前下がりになる
			if(script_game.h_car_race[ctrl_id].engine_info.mode == 2 && 
				script_game.h_car_race[ctrl_id].shassi_info.speed_length > 0.1f){
				// Brake dive grows by 0.018 times io_brake_usually_rate per call while engine mode
				// is 2 and speed_length is over 0.1; otherwise it falls by 0.018 per call. The
				// clamp keeps it within 0 to 0.035. At rate 1 it hits the cap on the second call
				// (0.036 clamps) and is gone two calls after release (0.017, then -0.001 clamps to
				// 0).
				script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake	+= 0.018f * script_game.h_car_race[ctrl_id].engine_info.io_brake_usually_rate;
			} else {
				script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake	-= 0.018f;
			}
			if(script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake < 0.0f){
				script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake	= 0.0f;
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake > 0.035f){
				script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake	= 0.035f;
			}
			if(script_game.h_car_race[ctrl_id].engine_info.io_accel_rate > 0.2f && 
				!script_game.h_car_race[ctrl_id].engine_info.gear_neutral_flg){
				// Accel squat works the same way, while io_accel_rate is over 0.2 and a gear is
				// engaged, and is capped at 0.28. At rate 1 it clamps on the 16th call (0.288) and
				// takes 16 calls to fade.
				script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake	+= 0.018f * script_game.h_car_race[ctrl_id].engine_info.io_accel_rate;
			} else {
				script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake	-= 0.018f;
			}
			if(script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake < 0.0f){
				script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake	= 0.0f;
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake > 0.28f){
				script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake	= 0.28f;
			}
			// Brake lowers front nodes 0 and 1 and raises rear nodes 2 and 3; accel does the
			// opposite. Both offsets are subtracted again once the matrix is built.
			script_game.h_car_race[ctrl_id].body_info.node_now[0].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[1].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[2].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[3].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[0].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[1].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[2].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
			script_game.h_car_race[ctrl_id].body_info.node_now[3].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;

			// 車の横波シミュレート
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == 0 && script_game.h_car_race[ctrl_id].control_info.gear_change_flg == 1){
				// A shake starts only from idle state 0, with the angle reset to 0.
				// gear_change_flg 1 gives flag 1, gear_change_flg -1 gives flag -1, and the
				// red-zone flag gives flag 2, checked in that order. A shake already running
				// finishes before another can start.
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg	= 1;
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == 0 && script_game.h_car_race[ctrl_id].control_info.gear_change_flg == -1){
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg	= -1;
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == 0 && script_game.h_car_race[ctrl_id].engine_info.rpm_needle_answer_red_zone_flg){
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg	= 2;
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
			}
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == 1){
				// シフトチェンジアップ。
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot		-= (30.000f * 60) * (1.0f / 60.0f);
				// Each mode steps the angle by a fixed amount per call, since (x * 60) * (1 / 60)
				// is x. Mode 1 goes down 30 and ends on the 13th call (-390). Mode -1 goes up 15.6
				// and ends on the 24th call (374.4). Mode 2 goes up 34.8 and ends on the 11th call
				// (382.8). On the ending call the angle and flag are reset before the sample is
				// taken.
				if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot < -360){
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg		= 0;
				}
				// While the flag is 0 nothing recomputes suspension_shake_y, so it keeps the value
				// sampled at angle 0 on the ending call. The second argument is 0.0936 for mode 1,
				// 0.039 for mode -1 and 0.0187 for mode 2.
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_y	= script_math.CalcSinTblGet(0.000f, 0.0936f, script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot);
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == -1){
				// シフトチェンジアップ。
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot		+= (15.600f * 60) * (1.0f / 60.0f);
				if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot > 360){
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg		= 0;
				}
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_y	= script_math.CalcSinTblGet(0.00f, 0.0390f, script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot);
			} else 
			if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg == 2){
				// 駆動系に無限の力が入りつつある(RPM岩)
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot		+= (34.800f * 60) * (1.0f / 60.0f);
				if(script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot > 360){
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot	= 0.0f;
					script_game.h_car_race[ctrl_id].body_info.suspension_shake_flg		= 0;
				}
				script_game.h_car_race[ctrl_id].body_info.suspension_shake_y	= script_math.CalcSinTblGet(0.000f, 0.01870f, script_game.h_car_race[ctrl_id].body_info.suspension_shake_sin_rot);
			}
			// The shift shake moves only rear nodes 2 and 3, scaled by
			// H_MY_CAR_SUSPENSION_SHAKE_Y_RATE.
			script_game.h_car_race[ctrl_id].body_info.node_now[2].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_shake_y * script_hd_ez_car_engine.H_MY_CAR_SUSPENSION_SHAKE_Y_RATE;
			script_game.h_car_race[ctrl_id].body_info.node_now[3].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_shake_y * script_hd_ez_car_engine.H_MY_CAR_SUSPENSION_SHAKE_Y_RATE;
		}

		// ボディの「サスペンション」の４輪のノード座標から法線ベクトルを計算
		script_math.CalcTriangleNormal(script_game.h_car_race[ctrl_id].body_info.node_now[0],script_game.h_car_race[ctrl_id].body_info.node_now[3],script_game.h_car_race[ctrl_id].body_info.node_now[1],out work_vec2);
		// Averaging the normals of triangles (0,3,1) and (0,2,1) lets both rear nodes shape the up
		// vector, even when the four nodes are not in one plane.
		script_math.CalcTriangleNormal(script_game.h_car_race[ctrl_id].body_info.node_now[0],script_game.h_car_race[ctrl_id].body_info.node_now[2],script_game.h_car_race[ctrl_id].body_info.node_now[1],out work_vec3);
		script_math.CalcVectorAve(work_vec2,work_vec3,out work_nml);
		// This point, 50 units along the new up vector from chassis node 2, is the shared apex of
		// the two triangles that give columns 0 and 2.
		work_vec5.x	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2][0] + work_nml.x * 50.0f;
		work_vec5.y	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2][1] + work_nml.y * 50.0f;
		work_vec5.z	= script_game.h_car_race[ctrl_id].shassi_info.node_now[2][2] + work_nml.z * 50.0f;

		// ボディの回転行列を求める

		// 行列． 横左 
		script_math.CalcTriangleNormal(work_vec5,script_game.h_car_race[ctrl_id].shassi_info.node_now[0],script_game.h_car_race[ctrl_id].shassi_info.node_now[2],out work_vec4);
		// Columns 0 and 2 come from triangles through the tilted apex and two chassis nodes, so
		// they follow the body's tilt. Column 1 is the averaged up vector itself.
		script_game.h_car_race[ctrl_id].body_info.m[0,0]	= work_vec4.x;
		script_game.h_car_race[ctrl_id].body_info.m[1,0] = work_vec4.y;
		script_game.h_car_race[ctrl_id].body_info.m[2,0] = work_vec4.z;

		// 行列． 縦前
		script_math.CalcTriangleNormal(work_vec5,script_game.h_car_race[ctrl_id].shassi_info.node_now[3],script_game.h_car_race[ctrl_id].shassi_info.node_now[2],out work_vec4);
		script_game.h_car_race[ctrl_id].body_info.m[0,2]	= work_vec4.x;
		script_game.h_car_race[ctrl_id].body_info.m[1,2] = work_vec4.y;
		script_game.h_car_race[ctrl_id].body_info.m[2,2] = work_vec4.z;

		// 行列． 高さ上
		script_game.h_car_race[ctrl_id].body_info.m[0,1]	= work_nml.x;
		script_game.h_car_race[ctrl_id].body_info.m[1,1]	= work_nml.y;
		script_game.h_car_race[ctrl_id].body_info.m[2,1]	= work_nml.z;

		// Translate
		script_game.h_car_race[ctrl_id].body_info.m[0,3]	= script_game.h_car_race[ctrl_id].shassi_info.center.x;
		// The translation is the unscaled chassis center, raised along the new up column by
		// control_info.tiya_rad[0].
		script_game.h_car_race[ctrl_id].body_info.m[1,3]	= script_game.h_car_race[ctrl_id].shassi_info.center.y;
		script_game.h_car_race[ctrl_id].body_info.m[2,3]	= script_game.h_car_race[ctrl_id].shassi_info.center.z;

		// とりあえず「ボディ」を上下させている。
		script_game.h_car_race[ctrl_id].body_info.m[0,3]	+= script_game.h_car_race[ctrl_id].body_info.m[0,1] * script_game.h_car_race[ctrl_id].control_info.tiya_rad[0];
		script_game.h_car_race[ctrl_id].body_info.m[1,3]	+= script_game.h_car_race[ctrl_id].body_info.m[1,1] * script_game.h_car_race[ctrl_id].control_info.tiya_rad[0];
		script_game.h_car_race[ctrl_id].body_info.m[2,3]	+= script_game.h_car_race[ctrl_id].body_info.m[2,1] * script_game.h_car_race[ctrl_id].control_info.tiya_rad[0];

		// The bottom row is reset to 0, 0, 0, 1, so m stays an affine transform whatever it held
		// before.
		script_game.h_car_race[ctrl_id].body_info.m[3,0]	= 0.0f;
		script_game.h_car_race[ctrl_id].body_info.m[3,1]	= 0.0f;
		script_game.h_car_race[ctrl_id].body_info.m[3,2]	= 0.0f;
		script_game.h_car_race[ctrl_id].body_info.m[3,3]	= 1.0f;

		// 車の上下左右の傾きのシミュレートを元に戻す
		// 下げた分元に戻しておく。
		script_game.h_car_race[ctrl_id].body_info.node_now[0].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
		// Taking the brake, accel and shift offsets back off leaves node_now as the spring step
		// produced it. These offsets therefore shape only this step's body matrix and never enter
		// the next step's integration. The brake and accel part runs for every car type using the
		// stored values; the shift part runs only for car_type 0.
		script_game.h_car_race[ctrl_id].body_info.node_now[1].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[2].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[3].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_brake_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[0].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[1].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[2].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
		script_game.h_car_race[ctrl_id].body_info.node_now[3].y	+= script_game.h_car_race[ctrl_id].body_info.suspension_accel_shake;
		if(script_game.h_car_race[ctrl_id].car_type == 0){
			script_game.h_car_race[ctrl_id].body_info.node_now[2].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_shake_y * script_hd_ez_car_engine.H_MY_CAR_SUSPENSION_SHAKE_Y_RATE;
			script_game.h_car_race[ctrl_id].body_info.node_now[3].y	-= script_game.h_car_race[ctrl_id].body_info.suspension_shake_y * script_hd_ez_car_engine.H_MY_CAR_SUSPENSION_SHAKE_Y_RATE;
		}
	}

	/// <summary>
	/// Fills six spring fields in the car's body_info from H_Car_Race_Sus_Info_Get: rest length,
	/// equalization rate, attenuation, tension, and the max and min travel limits.
	/// H_Car_Race_Suspension reads all six on every call, so its results depend on this having run
	/// first.
	/// </summary>
	public void H_Car_Race_Suspension_Set(int ctrl_id)
	{
		// サスペンション設定
		script_car_race_camera.H_Car_Race_Sus_Info_Get(ctrl_id,out script_game.h_car_race[ctrl_id].body_info.suspension_spring_length,
															   out script_game.h_car_race[ctrl_id].body_info.suspension_spring_equ_rate,
															   out script_game.h_car_race[ctrl_id].body_info.suspension_attenuation_rate,
															   out script_game.h_car_race[ctrl_id].body_info.suspension_tension_rate,
															   out script_game.h_car_race[ctrl_id].body_info.suspension_limit_max,
															   out script_game.h_car_race[ctrl_id].body_info.suspension_limit_min
															   );
	}
}
