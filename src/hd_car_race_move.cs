/*
 * Advances one race car by one step of motion in the XZ plane. It first steps the weight-transfer
 * rate toward 0.3 when faster than 40 km/h, or toward 0.7 otherwise. It then moves the center
 * point by that shift, by the forward speed along rot_answer, and by any slope slide, and rebuilds
 * the four tire nodes around the moved center at heading rot. All state lives in the car entries
 * of the GameModeGame component on the "ScriptGame" object, indexed by ctrl_id, and the helpers
 * come from components on the main camera. Drift values are derived along the way, and the step
 * ends with the line-hit and car-to-car hit calls.
 */
using System;
using UnityEngine;

public class hd_car_race_move : MonoBehaviour
{
	//=========================================================================
	//メインスクリプト用変数

	GameModeGame script_game;		//game部分(毎回使えるように、こうしとく);
	/// <summary>
	/// Geometry and rate helpers: every rotation, center-of-gravity and speed-rate calculation in
	/// the step below goes through this component.
	/// </summary>
	Math script_math;
	hd_car_race script_hd_car_race;
	hd_ez_car_engine script_hd_ez_car_engine;



	//初期化
	void Awake()
	{
		// References are resolved once here. If no object named "ScriptGame" exists,
		// GameObject.Find returns null and GetComponent throws a NullReferenceException.
		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame>();
		
		// Math, hd_car_race and hd_ez_car_engine must all sit on the main camera. GetComponent
		// returns null for any that is missing, and the step below would then fail on its first
		// call to it.
		script_math = Camera.mainCamera.GetComponent<Math>();
		script_hd_car_race = Camera.mainCamera.GetComponent<hd_car_race>();
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
	}



	//共通事前処理
	public void								H_Car_Race_Move_Pretreatment(int ctrl_id,GameModeGame.H_CAR_RACE car)
	{
		float gravity_len;
		float speed_len;
		Vector3 gravity_pos;

		


		//dispっていなければ、何もしない
		if(!script_game.h_car_race[ctrl_id].disp_flg){
			// A car that is not displayed keeps all of its state for this step: rate, position,
			// headings and nodes stay unchanged.
			return;
		}




		//==================================================================



		//重心移動
		if(Mathf.Abs(script_game.h_car_race[ctrl_id].shassi_info.speed_km_answer) > 40){
			// Speed is compared with Abs, so reversing counts too. Above 40 the rate drops by one
			// step per call and is clamped at 0.3; for example, with a step of 0.05, 0.32 goes to
			// 0.27 and is clamped to 0.3. At 40 or below it rises the same way and is clamped at
			// 0.7.
			script_game.h_car_race[ctrl_id].shassi_info.gravity_rate -= script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_step;

			//重心移動しきっていれば、しないようにする
			if(script_game.h_car_race[ctrl_id].shassi_info.gravity_rate < 0.3f){
				script_game.h_car_race[ctrl_id].shassi_info.gravity_rate = 0.3f;

			}
		}

		else{
			script_game.h_car_race[ctrl_id].shassi_info.gravity_rate += script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_step;

			//重心移動しきっていれば、しないようにする
			if(script_game.h_car_race[ctrl_id].shassi_info.gravity_rate > 0.7f){
				script_game.h_car_race[ctrl_id].shassi_info.gravity_rate = 0.7f;
			}

		}




		//現在の最高速度を、常に最高速になるようにする=============================
		speed_len = script_math.CalcLength_2_SpeedGet(script_game.h_car_race[ctrl_id].shassi_info.speed_length*0.1f,1,(int)script_hd_ez_car_engine.H_FRAME_RATE);
		script_game.h_car_race[ctrl_id].shassi_info.speed_km_max_rate = script_math.CalcReducedScaleChangeNoLimit(script_game.h_car_race[ctrl_id].control_info.speed_km_max,1,speed_len);

		//レートが１より大きければ、１にしておく
		if(script_game.h_car_race[ctrl_id].shassi_info.speed_km_max_rate > 1){
			script_game.h_car_race[ctrl_id].shassi_info.speed_km_max_rate = 1;
		}




		//==================================================================
		//重心移動（向きに移動を加算する）


		//内輪差で向きを移動している
		gravity_len = script_math.CalcRigidOnlineCenterGravityLength(script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0],
																	script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1],
																	script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2],
																	script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3],
																	(script_game.h_car_race[ctrl_id].shassi_info.gravity_rate - script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_old) );

		//回る方向によって、符号を変更(内輪差)
		if(script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_old < script_game.h_car_race[ctrl_id].shassi_info.gravity_rate){
			// The shift sign depends on the direction of change: a rising rate (slowing down)
			// moves the center the opposite way to a falling one.
			gravity_len = -gravity_len;
		}

		// The center is shifted only when the rate changed. While the rate is held at a clamp (0.3
		// or 0.7) and equals gravity_rate_old, the difference is zero and this block is skipped.
		if(!script_math.TBfloatEqual(script_game.h_car_race[ctrl_id].shassi_info.gravity_rate_old,script_game.h_car_race[ctrl_id].shassi_info.gravity_rate)){
			Vector3 base_pos;
			Vector3 inner_pos;
			
			//回転するときは、外周回転
			base_pos.x = 0;
			base_pos.y = 0;
			base_pos.z = 0;

			//内輪
			inner_pos.x = 0;
			inner_pos.y = 0;
			inner_pos.z = gravity_len;

			// The offset (0, 0, gravity_len) is rotated about the origin by rot_answer - 180,
			// giving a displacement along the travel direction. Only its x and z are applied, so
			// the height of pos_now is untouched.
			script_math.CalcRot360(base_pos,inner_pos,(script_game.h_car_race[ctrl_id].shassi_info.rot_answer-180),out gravity_pos);

			//重心移動
			//中心点を動かす
			script_game.h_car_race[ctrl_id].shassi_info.pos_now.x += gravity_pos.x;
			script_game.h_car_race[ctrl_id].shassi_info.pos_now.z += gravity_pos.z;
		}


		//重心によって、各タイヤが移動（対角距離の差）
		script_math.CalcRigidOnlineCenterGravity(script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0],
												 script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1],
												 script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2],
												 script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3],
												 script_game.h_car_race[ctrl_id].shassi_info.gravity_rate,
												 out gravity_pos);
		// Each tire offset is now measured from the gravity point at the current rate, not from
		// the default center. These offsets are added back onto pos_now when node_old2 is built.
		script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[0] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[0] - gravity_pos;
		script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[1] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[1] - gravity_pos;
		script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[2] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[2] - gravity_pos;
		script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[3] = script_game.h_car_race[ctrl_id].shassi_info.default_diff_node[3] - gravity_pos;




		//==================================================================
		//前、回転（ハンドルの向きに進む）
		Vector3 base_pos_2;
		Vector3 front_pos;
		Vector3 move_len;
		
		//回転するときは、外周回転
		base_pos_2.x = 0;
		base_pos_2.y = 0;
		base_pos_2.z = 0;
		
		//前輪中心
		front_pos.x = 0;
		front_pos.y = 0;
		front_pos.z = script_game.h_car_race[ctrl_id].shassi_info.speed_length_answer;

		// The per-step move, (0, 0, speed_length_answer) rotated by rot_answer - 180, follows
		// rot_answer. The tire nodes below are instead placed with rot, so the two headings can
		// differ.
		script_math.CalcRot360(base_pos_2,front_pos,(script_game.h_car_race[ctrl_id].shassi_info.rot_answer-180),out move_len);

		//加速
		//中心点を動かす
		script_game.h_car_race[ctrl_id].shassi_info.pos_now.x += move_len.x;
		script_game.h_car_race[ctrl_id].shassi_info.pos_now.z += move_len.z;



		//==================================================================
		//坂道でのスリップ移動
		if(script_game.h_car_race[ctrl_id].shassi_info.twist > 16 ||
		   script_game.h_car_race[ctrl_id].shassi_info.twist < -16 ||
			script_game.h_car_race[ctrl_id].shassi_info.slope_side_compel_slide_flg){
			//加速
			script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia[0] *= 2;
			// Indexes 0 and 2 of the Vector3 are x and z. The doubled inertia is stored back, so
			// the slide grows geometrically each step it stays active, for example 0.01, 0.02,
			// 0.04. It is applied while twist is beyond ±16 or the forced-slide flag is set.
			script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia[2] *= 2;
			





			//加速
			//中心点のみの移動
			script_game.h_car_race[ctrl_id].shassi_info.pos_now.x += script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia.x;
			script_game.h_car_race[ctrl_id].shassi_info.pos_now.z += script_game.h_car_race[ctrl_id].shassi_info.slope_side_inertia.z;
		}




		//最高速より速くなっていたら、最高速で止めておく
		script_hd_car_race.H_Car_Race_Max_Speed_Limit(ctrl_id);




		//==================================================================
		//回転後の、未補正の位置になおしておく
		//重心位置から回転させるために、old2（回転前の座標）で各タイヤの位置を設定しておく

		//重心位置から回転させるために、old2で各タイヤの位置を設定しておく
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[0].x = script_game.h_car_race[ctrl_id].shassi_info.pos_now.x + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[0].x;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[0].z = script_game.h_car_race[ctrl_id].shassi_info.pos_now.z + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[0].z;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[1].x = script_game.h_car_race[ctrl_id].shassi_info.pos_now.x + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[1].x;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[1].z = script_game.h_car_race[ctrl_id].shassi_info.pos_now.z + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[1].z;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[2].x = script_game.h_car_race[ctrl_id].shassi_info.pos_now.x + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[2].x;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[2].z = script_game.h_car_race[ctrl_id].shassi_info.pos_now.z + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[2].z;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[3].x = script_game.h_car_race[ctrl_id].shassi_info.pos_now.x + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[3].x;
		script_game.h_car_race[ctrl_id].shassi_info.node_old2[3].z = script_game.h_car_race[ctrl_id].shassi_info.pos_now.z + script_game.h_car_race[ctrl_id].shassi_info.gravity_diff_node[3].z;



		//==================================================================
		//ここから回転後登録情報==================

		//４辺の真ん中を求めて、四角の真ん中の座標を求める
		script_math.CalcRigidCenter(script_game.h_car_race[ctrl_id].shassi_info.node_now[0],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[1],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[2],
									script_game.h_car_race[ctrl_id].shassi_info.node_now[3],
									out script_game.h_car_race[ctrl_id].shassi_info.center);



		//==================================================================
		//角度を求める（最高スピードに近いほど、ドリフトしたときコントロールが効く）
		float limit_val = 14 - script_game.h_car_race[ctrl_id].shassi_info.speed_km_max_rate*14;

		// limit_val is 14 - rate*14 - 4, floored at 0. A rate of 1 gives 0 and a rate of 0.5 gives
		// 3. Only rates below about 0.714 (10/14) give a positive value, up to 10 at a rate of 0.
		limit_val -= 4;
		if(limit_val < 0){
			limit_val = 0;
		}
		
		// A lower speed-to-max rate adds up to 25 (10*2.5) to drift_return_rate in the multiplier
		// on slip_angle_rate.
		float slip_bind = script_game.h_car_race[ctrl_id].shassi_info.slip_angle_rate*(script_game.h_car_race[ctrl_id].control_info.drift_return_rate + (limit_val*2.5f));


		//慣性向き
		script_hd_car_race.H_Car_Race_Inertia_Rot_Calc(ctrl_id);
		// The inertia heading is refreshed first, and 2.2 times it is added to rot before rot
		// places the tires below.
		script_game.h_car_race[ctrl_id].shassi_info.rot += script_game.h_car_race[ctrl_id].shassi_info.inertia_rot * 2.2f;

		// Both bounds start at the same slip_bind*base_time. One is raised to grip_range, the
		// other to 0.6*grip_range.
		float slip_bind_delta = slip_bind * script_game.h_car_race[ctrl_id].shassi_info.base_time;
		float inside_tire_no_rotated_bind = slip_bind * script_game.h_car_race[ctrl_id].shassi_info.base_time;

		//変更後：
		if(slip_bind_delta < script_game.h_car_race[ctrl_id].control_info.grip_range){
			// Below grip_range the car is gripping and drift is off. Otherwise the reverberation
			// accumulates by drift_reverberation_rate each step, capped at 1.27 times the
			// drift_rate left from the previous step, since drift_rate is recomputed only after
			// this.
			slip_bind_delta = script_game.h_car_race[ctrl_id].control_info.grip_range;
			script_game.h_car_race[ctrl_id].shassi_info.drift_flg = false;
		}

		//ブレ
		else{
			script_game.h_car_race[ctrl_id].shassi_info.drift_flg = true;

			script_game.h_car_race[ctrl_id].shassi_info.drift_reverberation += script_game.h_car_race[ctrl_id].control_info.drift_reverberation_rate;

			if(script_game.h_car_race[ctrl_id].shassi_info.drift_reverberation > 1.27f*script_game.h_car_race[ctrl_id].shassi_info.drift_rate){
				script_game.h_car_race[ctrl_id].shassi_info.drift_reverberation = 1.27f*script_game.h_car_race[ctrl_id].shassi_info.drift_rate;
			}
		}
		
		//変更後：内側のタイヤの限界値を少し低くする
		float inside_tire_rotated = slip_bind_delta + script_game.h_car_race[ctrl_id].shassi_info.drift_reverberation;
		
		if(inside_tire_no_rotated_bind < script_game.h_car_race[ctrl_id].control_info.grip_range*0.6f){
			inside_tire_no_rotated_bind = script_game.h_car_race[ctrl_id].control_info.grip_range*0.6f;
		}


		//変更後、上に合わせた：内側のタイヤの回転角度（0では回転ができない）
		float inside_tire_no_rotated;

		// This is the excess of the bind over 0.6*grip_range. For example, with a grip_range of 1,
		// a bind of 0.9 gives 0.3 and a bind of 0.4 is raised to 0.6 and gives 0.
		inside_tire_no_rotated = inside_tire_no_rotated_bind;
		inside_tire_no_rotated -= script_game.h_car_race[ctrl_id].control_info.grip_range*0.6f;

		if(inside_tire_no_rotated < 0){
			inside_tire_no_rotated = 0;

		}

		//車体の弱体化
		script_game.h_car_race[ctrl_id].shassi_info.drift_rate = script_math.CalcReducedScaleChangeNoLimit(1.1f,1,inside_tire_no_rotated);

		//垂れ
		if(inside_tire_no_rotated < 0.05f){
			// Once the excess falls below 0.05, the accumulated reverberation is cleared, so the
			// wobble does not carry into the next drift.
			script_game.h_car_race[ctrl_id].shassi_info.drift_reverberation = 0;
		}


		//速度が低くなると、ドリフトのえぐさを減らす
		float speed_change_rate = script_math.CalcSpeedChangeRate(script_game.h_car_race[ctrl_id].shassi_info.speed_km_answer,40,20);

		// drift_rate, derived above from 1.1 and the excess, is scaled by a speed rate built from
		// the speed with the values 40 and 20. It is then capped at 1.
		script_game.h_car_race[ctrl_id].shassi_info.drift_rate *= speed_change_rate;



		//これでいい、limitするから
		if(script_game.h_car_race[ctrl_id].shassi_info.drift_rate > 1){
			script_game.h_car_race[ctrl_id].shassi_info.drift_rate = 1;
			
		}


		//===============================================
		//ドリフト戻りをする
		if(script_game.h_car_race[ctrl_id].control_info.drift_return_rate > 0)
		{

		// This runs only when drift_return_rate is above 0. Both headings are then replaced by the
		// outputs of CalcNearRotGet, which receives inside_tire_rotated (slip_bind_delta plus
		// reverberation); with a return rate of 0 both headings are left as they were.
		float cur,ans;
		script_math.CalcNearRotGet(script_game.h_car_race[ctrl_id].shassi_info.rot,
								   script_game.h_car_race[ctrl_id].shassi_info.rot_answer,
									inside_tire_rotated,
									out cur,out ans);

		//rot ans を反映
		script_game.h_car_race[ctrl_id].shassi_info.rot = cur;
		script_game.h_car_race[ctrl_id].shassi_info.rot_answer = ans;
	}




		//==================================================================
		Vector3 rot_buf;
		
		//各タイヤの角度を求める		
		script_math.CalcRot360(script_game.h_car_race[ctrl_id].shassi_info.pos_now,
							 script_game.h_car_race[ctrl_id].shassi_info.node_old2[0],
							 script_game.h_car_race[ctrl_id].shassi_info.rot,
							 out rot_buf);
		// Each node_old2 is rotated about pos_now by rot, and only x and z are written, so each
		// node's y is kept. The hit routines called last see these rebuilt nodes.
		script_game.h_car_race[ctrl_id].shassi_info.node_now[0].x = rot_buf.x;
		script_game.h_car_race[ctrl_id].shassi_info.node_now[0].z = rot_buf.z;

		script_math.CalcRot360(script_game.h_car_race[ctrl_id].shassi_info.pos_now,
							 script_game.h_car_race[ctrl_id].shassi_info.node_old2[1],
							 script_game.h_car_race[ctrl_id].shassi_info.rot,
							 out rot_buf);
		script_game.h_car_race[ctrl_id].shassi_info.node_now[1].x = rot_buf.x;
		script_game.h_car_race[ctrl_id].shassi_info.node_now[1].z = rot_buf.z;

		script_math.CalcRot360(script_game.h_car_race[ctrl_id].shassi_info.pos_now,
							 script_game.h_car_race[ctrl_id].shassi_info.node_old2[2],
							 script_game.h_car_race[ctrl_id].shassi_info.rot,
							 out rot_buf);
		script_game.h_car_race[ctrl_id].shassi_info.node_now[2].x = rot_buf.x;
		script_game.h_car_race[ctrl_id].shassi_info.node_now[2].z = rot_buf.z;

		script_math.CalcRot360(script_game.h_car_race[ctrl_id].shassi_info.pos_now,
							 script_game.h_car_race[ctrl_id].shassi_info.node_old2[3],
							 script_game.h_car_race[ctrl_id].shassi_info.rot,
							 out rot_buf);
		script_game.h_car_race[ctrl_id].shassi_info.node_now[3].x = rot_buf.x;
		script_game.h_car_race[ctrl_id].shassi_info.node_now[3].z = rot_buf.z;




		//==================================================================
		//線分ヒット

		script_hd_car_race.H_Car_Race_Shassi_Hit(ctrl_id);




		//==================================================================
		//他の車とのヒット判定

		script_hd_car_race.H_Car_Race_Car_Hit(ctrl_id);

	}











}
