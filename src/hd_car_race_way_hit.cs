/*
 * Handles wall and ground contact for one race car, whose state lives in the shared GameModeGame
 * h_car_race array at index ctrl_id. H_Car_Race_Way_Hit runs eight wall tests: four wall-probe
 * nodes, then the four chassis nodes. Each hit goes through hd_ez_hit, pushes the chassis back
 * through hd_car_race, sets hit flags and bits, and slows the car with H_Car_Race_Hit_Penalty.
 * H_Car_Race_Way_Base_Hit samples ground height under the four tires, moves each tire vertically,
 * derives jump and landing flags and counters, and passes the sampled surface ids to
 * hd_car_race_way_attribute. Every collaborator is resolved in Awake, so Awake must run before any
 * other call.
 */
using UnityEngine;

public class hd_car_race_way_hit : MonoBehaviour
{
	//変数
	private GameModeGame	script_game;
	private Math		script_math;
	private hd_ez_hit script_ez_hit;
	private hd_car_race script_hd_car_race;
	private hd_ez_car_engine script_hd_ez_car_engine;
	private hd_car_race_camera script_car_race_camera;
	private	HIDEcarRaceUtil script_carRaceUtil;
	private hd_car_race_way_attribute script_way_attribute;

	/// <summary>
	/// Distance from the chassis center, along the negated wall normal, at which
	/// H_Accident_Angle_Calc places its wall-side point. With normal (1,0,0) and center x 5, that
	/// point has x -15.
	/// </summary>
	float			H_ACCIDENT_ANGLE_SCALE		= 20.0f;
	/// <summary>
	/// Minimum shassi_info.speed_length for a wall-probe hit to set its contact bit and, on front
	/// probes, apply inertia. It keeps this tiny start value until
	/// H_Car_Race_Way_Wall_Hit_Action_Km_Set is called.
	/// </summary>
	float			hit_action_length		= 0.0001f;

	// Use this for initialization
	void Awake()
	{
		// GameObject.Find returns null when no object named ScriptGame exists, and the
		// GetComponent call on it then throws. The object must therefore exist when Awake runs.
		script_game				= GameObject.Find( "ScriptGame" ).GetComponent<GameModeGame>();
		// Every other helper is fetched from the main camera object, and GetComponent yields null
		// for any that is absent.
		script_math				= Camera.mainCamera.GetComponent<Math>();
		script_ez_hit				= Camera.mainCamera.GetComponent<hd_ez_hit>();
		script_hd_car_race			= Camera.mainCamera.GetComponent<hd_car_race>();
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
		script_car_race_camera		= Camera.mainCamera.GetComponent<hd_car_race_camera>();
		script_carRaceUtil		= Camera.mainCamera.GetComponent<HIDEcarRaceUtil>();
		script_way_attribute		= Camera.mainCamera.GetComponent<hd_car_race_way_attribute>();
	}
	
	public void H_Car_Race_Way_Wall_Hit_Action_Km_Set( float km )
	{
		// Converts the speed km into a per-frame length at the engine frame rate, truncated to
		// int, and keeps 10 percent of it. H_Car_Race_Hit_Penalty applies the same 0.1 factor and
		// frame-rate cast in the reverse conversion.
		hit_action_length = script_math.CalcSpeed_2_LengthGet( km, 1.0f, (int)script_hd_ez_car_engine.H_FRAME_RATE ) * 0.1f;
	}
	//	接触キャンセルの計算座標の計算(今回フレームのシャシの座標)
	public void H_Car_Race_Way_Hit( int ctrl_id, GameModeGame.H_CAR_RACE car )
	{
		// pos and nml are refilled by every EzHitWallAndCarPushBack call below. pos is the
		// push-back offset handed to H_Car_Race_Shassi_Pos_Add, and nml is the wall normal. Each
		// of the eight hits repeats the push-back, fixup and penalty steps, so one frame can apply
		// up to eight of them.
		Vector3	pos;
		Vector3	nml;

		// Only y is copied into the old wall-probe nodes. The swept segment tested below therefore
		// keeps the old x and z at the current height, and the incidence vectors of the first four
		// probes have y equal to 0.
		car.shassi_info.node_hit_wall_old[0].y = car.shassi_info.node_hit_wall[0].y;
		car.shassi_info.node_hit_wall_old[1].y = car.shassi_info.node_hit_wall[1].y;
		car.shassi_info.node_hit_wall_old[2].y = car.shassi_info.node_hit_wall[2].y;
		car.shassi_info.node_hit_wall_old[3].y = car.shassi_info.node_hit_wall[3].y;

		//FRONT
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_hit_wall[0], car.shassi_info.node_hit_wall_old[0], out pos, out nml ) )
		{
			// Wall-probe node 0, labelled FRONT. Like node 1, it also runs the accident-angle
			// check and can add inertia.
			Vector3		a;

			car.hit_info.wall_nml					 = nml;
			car.hit_info.car_wall_incidence_v 				 = car.shassi_info.node_hit_wall[0] - car.shassi_info.node_hit_wall_old[0];
			// push_back_front_flg is set only by front probes, meaning wall-probe and chassis
			// indices 0 and 1, and it drives the front frame counter at the end of the method.
			// This method only sets both flags and never clears them.
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg		 = true;
			script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg	 = true;

			// The push-back is applied at once with the unscaled pos. The later scaling of pos
			// affects only the inertia and the impact power.
			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );

			//入射角の計算(縁石ファイル用)
			H_Accident_Angle_Calc( ctrl_id, nml );

			//入射角の計算(接触度合の判定用)
			a.x				= script_game.h_car_race[ctrl_id].shassi_info.m[0,2];		//車ローカル座標のＺ軸
			// Column 2 of the chassis matrix m is read as the car's local Z axis. Its angle rate
			// against the wall normal is stored per probe index, here 0.
			a.y				= script_game.h_car_race[ctrl_id].shassi_info.m[1,2];
			a.z				= script_game.h_car_race[ctrl_id].shassi_info.m[2,2];
			script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[0]	= script_math.CalcAngleVectorRate( nml, a );

			// Negates x and z and zeroes y, giving a reversed, flattened normal that is compared
			// with the local X axis taken from column 0.
			nml.x *= -1.0f;
			nml.y  = 0.0f;
			nml.z *= -1.0f;

			a.x				= script_game.h_car_race[ctrl_id].shassi_info.m[0,0];		//車ローカル座標のＸ軸
			a.y				= script_game.h_car_race[ctrl_id].shassi_info.m[1,0];
			a.z				= script_game.h_car_race[ctrl_id].shassi_info.m[2,0];
			float angle = script_math.CalcAngleVector2( a, nml );

			// The mapped angle is clamped to 0.3 through 1.0, so the inertia factor 1.8*angle
			// ranges from 0.54 to 1.8. For example, a mapped 0.1 becomes 0.3.
			angle = script_math.CalcReducedScaleChangeNoLimit( 90.0f, 1.0f, angle );
			if( angle < 0.3f )
			{
				angle = 0.3f;
			}
			else
			if( angle > 1.0f )
			{
				angle = 1.0f;
			}

			nml.x *= -( script_game.h_car_race[ctrl_id].shassi_info.speed_length * ( angle + 0.2f ) );
			nml.z *= -( script_game.h_car_race[ctrl_id].shassi_info.speed_length * ( angle + 0.2f ) );
			// jump_flg is written by H_Car_Race_Way_Base_Hit, so this reads whatever value that
			// method last stored. Hits while airborne or at low speed skip the bit, the inertia
			// and the camera spring.
			if(      script_game.h_car_race[ctrl_id].shassi_info.speed_length > hit_action_length  &&
				 !script_game.h_car_race[ctrl_id].tiya_info.jump_flg				)
			{
				// Bits 0 to 3 match wall-probe indices 0 to 3. They are only ever OR-ed in here,
				// never cleared.
				script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit |= (1<<0);		//壁接触ビット
				// Only x and z are scaled. With angle 0.5 both are multiplied by 0.9, and the
				// impact power is then measured on the scaled vector.
				pos.x *= 1.8f * ( angle );
				pos.z *= 1.8f * ( angle );
				script_game.h_car_race[ctrl_id].hit_info.wall_hit_impact_power = script_math.CalcVectorSize2d( pos );
				script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );

				// The camera spring is triggered only for ctrl_id 0 to 3.
				if( ctrl_id < 4 )
				{
					script_car_race_camera.H_Calc_Dynamics_Spring_On( ctrl_id, 0.9f );
				}
			}

			// The same order is used in every hit branch: first normalize the rigid body, then
			// restore the chassis, then restore the car polygon.
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			// Applied once per hit, so several hits in one frame compound the 0.992 slowdown.
			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//R_FRONT
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_hit_wall[1], car.shassi_info.node_hit_wall_old[1], out pos, out nml ) )
		{
			// Wall-probe node 1, labelled R_FRONT. Unlike node 0, its nml is not negated or
			// flattened before the local X comparison, so the angle is measured against the normal
			// as returned.
			Vector3 a;

			car.hit_info.wall_nml = nml;
			car.hit_info.car_wall_incidence_v = car.shassi_info.node_hit_wall[1] - car.shassi_info.node_hit_wall_old[1];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg		 = true;
			script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg	 = true;

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );

			//入射角の計算(縁石ファイル用)
			H_Accident_Angle_Calc( ctrl_id, nml );

			//入射角の計算(接触度合の判定用)
			a.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,2];	//車ローカル座標のＺ軸
			a.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,2];
			a.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,2];
			// The Z-axis angle rate for probe 1 goes to slot 1.
			script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[1] = script_math.CalcAngleVectorRate( nml, a );

			a.x				= script_game.h_car_race[ctrl_id].shassi_info.m[0,0];		//車ローカル座標のＸ軸
			a.y				= script_game.h_car_race[ctrl_id].shassi_info.m[1,0];
			a.z				= script_game.h_car_race[ctrl_id].shassi_info.m[2,0];
			float angle = script_math.CalcAngleVector2( a, nml );

			angle = script_math.CalcReducedScaleChangeNoLimit( 90.0f, 1.0f, angle );
			if( angle < 0.3f )
			{
				angle = 0.3f;
			}
			else
			if( angle > 1.0f )
			{
				angle = 1.0f;
			}

			nml.x *= script_game.h_car_race[ctrl_id].shassi_info.speed_length * ( angle + 0.2f );
			nml.z *= script_game.h_car_race[ctrl_id].shassi_info.speed_length * ( angle + 0.2f );
			if(      script_game.h_car_race[ctrl_id].shassi_info.speed_length > hit_action_length &&
					 !script_game.h_car_race[ctrl_id].tiya_info.jump_flg				)
			{
				// Bit 1 marks a contact on probe 1.
				script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit |= (1<<1);		//壁接触ビット
				pos.x *= 1.8f * ( angle );
				pos.z *= 1.8f * ( angle );
				script_game.h_car_race[ctrl_id].hit_info.wall_hit_impact_power = script_math.CalcVectorSize2d( pos );
				script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );

				if( ctrl_id < 4 )
				{
					script_car_race_camera.H_Calc_Dynamics_Spring_On( ctrl_id, 0.9f );
				}
			}

			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//L_REAR
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_hit_wall[2], car.shassi_info.node_hit_wall_old[2], out pos, out nml ) )
		{
			// Rear wall probe 2. It skips the accident-angle check, the inertia and the camera
			// spring, and it does not set push_back_front_flg.
			Vector3 a;

			script_game.h_car_race[ctrl_id].hit_info.wall_nml  = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[2] - script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[2];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg = true;

			//入射角の計算(接触度合の判定用)
			a.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,2];		//車ローカル座標のＺ軸
			a.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,2];
			a.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,2];
			script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[2] = script_math.CalcAngleVectorRate( nml, a );

			if(      script_game.h_car_race[ctrl_id].shassi_info.speed_length > hit_action_length  &&
					 !script_game.h_car_race[ctrl_id].tiya_info.jump_flg				)
			{
				// For rear probes a fast, grounded hit only sets its bit. It records no impact
				// power.
				script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit |= (1<<2);		//壁接触ビット
			}

			// On rear probes the push-back happens after the angle rate is stored. Front probes
			// push back before computing it.
			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//R_REAR
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_hit_wall[3], car.shassi_info.node_hit_wall_old[3], out pos, out nml ) )
		{
			// Rear wall probe 3 follows the same steps as probe 2, using slot and bit 3.
			Vector3 a;

			script_game.h_car_race[ctrl_id].hit_info.wall_nml  = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall[3] - script_game.h_car_race[ctrl_id].shassi_info.node_hit_wall_old[3];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg = true;

			//入射角の計算(接触度合の判定用)
			a.x = script_game.h_car_race[ctrl_id].shassi_info.m[0,2];		//車ローカル座標のＺ軸
			a.y = script_game.h_car_race[ctrl_id].shassi_info.m[1,2];
			a.z = script_game.h_car_race[ctrl_id].shassi_info.m[2,2];
			script_game.h_car_race[ctrl_id].hit_info.wall_hit_angle_rate[3] = script_math.CalcAngleVectorRate( nml, a );

			if(      script_game.h_car_race[ctrl_id].shassi_info.speed_length > hit_action_length  &&
					 !script_game.h_car_race[ctrl_id].tiya_info.jump_flg				)
			{
				script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_bit |= (1<<3);		//壁接触ビット
			}

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//FRONT
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_now[0], car.shassi_info.node_old[0], out pos, out nml ) )
		{
			// This second pass tests the chassis nodes, node_now against node_old, whose y values
			// were not equalized. These hits set no bits and no angle rates.
			script_game.h_car_race[ctrl_id].hit_info.wall_nml = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_now[0] - script_game.h_car_race[ctrl_id].shassi_info.node_old[0];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg  = true;
			script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg = true;

			// Here the whole unscaled pos becomes the inertia, and it is set before the position
			// is changed.
			script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );	//車ポリ表示と移動ベクトルを一致させる

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//R_FRONT
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_now[1], car.shassi_info.node_old[1], out pos, out nml ) )
		{
			script_game.h_car_race[ctrl_id].hit_info.wall_nml = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_now[1] - script_game.h_car_race[ctrl_id].shassi_info.node_old[1];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg  = true;
			script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg = true;

			script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );		//車ポリ表示と移動ベクトルを一致させる

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//L_REAR
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_now[2], car.shassi_info.node_old[2], out pos, out nml ) )
		{
			// The rear chassis nodes leave push_back_front_flg untouched.
			script_game.h_car_race[ctrl_id].hit_info.wall_nml  = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_now[2] - script_game.h_car_race[ctrl_id].shassi_info.node_old[2];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg = true;

			script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );			//車ポリ表示と移動ベクトルを一致させる

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		//R_REAR
		if( script_ez_hit.EzHitWallAndCarPushBack( ctrl_id, car.shassi_info.node_now[3], car.shassi_info.node_old[3], out pos, out nml ) )
		{
			script_game.h_car_race[ctrl_id].hit_info.wall_nml = nml;
			script_game.h_car_race[ctrl_id].hit_info.car_wall_incidence_v = script_game.h_car_race[ctrl_id].shassi_info.node_now[3] - script_game.h_car_race[ctrl_id].shassi_info.node_old[3];
			script_game.h_car_race[ctrl_id].hit_info.push_back_flg  = true;

			script_hd_car_race.H_Car_Race_Inertia_Movement_Set( ctrl_id, pos );			//車ポリ表示と移動ベクトルを一致させる

			script_hd_car_race.H_Car_Race_Shassi_Pos_Add( ctrl_id, pos );
			script_hd_car_race.H_Car_Race_Shassi_Rigid_Normal( ctrl_id );
			script_hd_car_race.H_Car_Race_Shassi_Hit( ctrl_id );	//シャシをめり込み前に戻す
			script_hd_car_race.H_Car_Race_Car_Hit( ctrl_id );	//車のポリゴンだけを戻す

			H_Car_Race_Hit_Penalty( ctrl_id, script_game.H_HIT_PENALTY_MIN );
		}

		// The counter rises by one per call while any push-back flag is set and stops at 1000. It
		// drops to 0 on a call where push_back_flg is false.
		if( script_game.h_car_race[ctrl_id].hit_info.push_back_flg				)
		{
			if( script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_frame_count < 1000 )
			{
				script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_frame_count++;
			}
		}
		else
		{
			script_game.h_car_race[ctrl_id].hit_info.status_wall_hit_frame_count = 0;
		}

		// This is the same saturating counter, but only for front contacts.
		if( script_game.h_car_race[ctrl_id].hit_info.push_back_front_flg	)
		{
			if( script_game.h_car_race[ctrl_id].hit_info.status_wall_front_hit_frame_count < 1000 )
			{
				script_game.h_car_race[ctrl_id].hit_info.status_wall_front_hit_frame_count++;
			}
		}
		else
		{
			script_game.h_car_race[ctrl_id].hit_info.status_wall_front_hit_frame_count = 0;
		}
	}

	public void H_Car_Race_Hit_Penalty( int ctrl_id, float limit_speed )
	{
		// Converts 10 percent of speed_length back into a speed at the engine frame rate,
		// mirroring the threshold computed in H_Car_Race_Way_Wall_Hit_Action_Km_Set.
		float hit_penalty =
		script_math.CalcLength_2_SpeedGet(
			script_game.h_car_race[ctrl_id].shassi_info.speed_length * 0.1f, 1.0f, (int)script_hd_ez_car_engine.H_FRAME_RATE );

		if( hit_penalty > limit_speed &&
			!script_carRaceUtil.hideCarRaceUtil_Car_Ai_Auto_Use_Flg_Get( script_game.h_car_race[ctrl_id].shassi_info.ctrl_id ) )
		{
			// Eight penalized hits in one frame leave about 0.9378 of the speed (0.992 to the
			// eighth power).
			script_game.h_car_race[ctrl_id].shassi_info.speed_length *= 0.992f;
		}
	}
	
	public void H_Car_Race_Way_Base_Hit( int ctrl_id, GameModeGame.H_CAR_RACE car )
	{
		// Each array is indexed by tire: 0 front, 1 right front, 2 left rear, 3 right rear,
		// following the labels.
		float[] result_height = new float[4];
		bool[] no_edge = new bool[4];
		int[] base_attr_id = new int[4];
		bool jump_se_flg = true;

		// A tire's no_edge becomes true only when its ground lookup succeeds and the tire ends
		// above the ground. A tire whose lookup fails keeps false and so counts as grounded in the
		// jump logic.
		no_edge[0] = false;
		no_edge[1] = false;
		no_edge[2] = false;
		no_edge[3] = false;

		//外に出たフラグ
		script_game.h_car_race[ctrl_id].hit_info.base_outside_flg = false;
	
		//FRONT
		if( script_ez_hit.EzHitGroundHeightGet( ctrl_id, 0, car.shassi_info.node_now[0], out result_height[0], out car.hit_info.plate_nml[0], out base_attr_id[0] ) )
		{
			//ジャンプ
			if( car.tiya_info.y_v_ave > 0.0f )
			{
				// A rising average vertical speed is added as it is. Otherwise the average minus
				// CalcPOW of y_jump_fall_v is added.
				script_game.h_car_race[ctrl_id].tiya_info.y_now[0] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave;
			}
			else
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[0] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave
																		- script_math.CalcPOW( script_game.h_car_race[ctrl_id].tiya_info.y_jump_fall_v );
			}

			//shadow_node座標更新
			script_game.h_car_race[ctrl_id].shassi_info.shadow_node[0].y = result_height[0];

			// A tire below the sampled height is snapped onto it. These checks read the stored
			// hit_info.base_attr_id, not the base_attr_id sampled this frame.
			if( car.tiya_info.y_now[0] < result_height[0] &&
				jump_se_flg == true )
			{
				car.tiya_info.y_now[0] = result_height[0];
				//土煙
				if( car.hit_info.base_attr_id == 1 ||
					car.hit_info.base_attr_id == 2 )
				{
					// The dirt bounce lifts the tire after the snap, so it ends slightly above the
					// ground.
					H_Dirt_Calc( ctrl_id, 0 );
				}
				if( car.hit_info.base_attr_id == 1 )
				{
					// This call happens only for tire 0.
					script_game.TestSpringOn();
				}
			}
			else
			{
				no_edge[0] = true;
			}
			// The tire height is written back to the chassis node in both branches.
			car.shassi_info.node_now[0].y = car.tiya_info.y_now[0];
		}
		else
		{
			// Set if any of the four lookups fails. The tire's height is then left unchanged.
			script_game.h_car_race[ctrl_id].hit_info.base_outside_flg = true;
		}

		//R_FRONT
		if( script_ez_hit.EzHitGroundHeightGet( ctrl_id, 1, car.shassi_info.node_now[1], out result_height[1], out car.hit_info.plate_nml[1], out base_attr_id[1] ) )
		{
			//ジャンプ
			if( script_game.h_car_race[ctrl_id].tiya_info.y_v_ave > 0.0f )
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[1] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave;
			}
			else
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[1] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave 
																		- script_math.CalcPOW( script_game.h_car_race[ctrl_id].tiya_info.y_jump_fall_v );
			}

			//shadow_node座標更新
			script_game.h_car_race[ctrl_id].shassi_info.shadow_node[1].y = result_height[1];

			if( car.tiya_info.y_now[1] < result_height[1] &&
				jump_se_flg == true )
			{
				car.tiya_info.y_now[1] = result_height[1];
				//土煙
				if( car.hit_info.base_attr_id == 1 ||
					car.hit_info.base_attr_id == 2 )
				{
					H_Dirt_Calc( ctrl_id, 1 );
				}
			}
			else
			{
				no_edge[1] = true;
			}
			// Index 1 of a Vector3 is its y component.
			car.shassi_info.node_now[1][1] = car.tiya_info.y_now[1];
		}
		else
		{
			script_game.h_car_race[ctrl_id].hit_info.base_outside_flg = true;
		}

		//L_REAR	FLOOR_HEIGHT_00
		if( script_ez_hit.EzHitGroundHeightGet( ctrl_id, 2, car.shassi_info.node_now[2], out result_height[2], out car.hit_info.plate_nml[2], out base_attr_id[2] ) )
		{
			//ジャンプ
			if( script_game.h_car_race[ctrl_id].tiya_info.y_v_ave > 0.0f )
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[2] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave;
			}
			else
			{
				// For the rear tires the falling step adds 0.65 times CalcPOW of y_jump_fall_v
				// rather than subtracting the full value.
				script_game.h_car_race[ctrl_id].tiya_info.y_now[2] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave
																		+ ( script_math.CalcPOW( script_game.h_car_race[ctrl_id].tiya_info.y_jump_fall_v ) * 0.65f );
			}

			//shadow_node座標更新
			script_game.h_car_race[ctrl_id].shassi_info.shadow_node[2].y = result_height[2];

			if( car.tiya_info.y_now[2] < result_height[2] &&
				jump_se_flg == true )
			{
				car.tiya_info.y_now[2] = result_height[2];
				//土煙
				if( car.hit_info.base_attr_id == 1 ||
					car.hit_info.base_attr_id == 2 )
				{
					H_Dirt_Calc( ctrl_id, 2 );
				}
			}
			else
			{
				no_edge[2] = true;
			}
			car.shassi_info.node_now[2].y = car.tiya_info.y_now[2];
		}
		else
		{
			script_game.h_car_race[ctrl_id].hit_info.base_outside_flg = true;
		}

		//R_REAR
		if( script_ez_hit.EzHitGroundHeightGet( ctrl_id, 3, car.shassi_info.node_now[3], out result_height[3], out car.hit_info.plate_nml[3], out base_attr_id[3] ) )
		{
			//ジャンプ
			if( script_game.h_car_race[ctrl_id].tiya_info.y_v_ave > 0.0f )
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[3] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave;
			}
			else
			{
				script_game.h_car_race[ctrl_id].tiya_info.y_now[3] += script_game.h_car_race[ctrl_id].tiya_info.y_v_ave
																		+ ( script_math.CalcPOW( script_game.h_car_race[ctrl_id].tiya_info.y_jump_fall_v ) * 0.65f );
			}

			//shadow_node座標更新
			script_game.h_car_race[ctrl_id].shassi_info.shadow_node[3].y = result_height[3];

			if( car.tiya_info.y_now[3] < result_height[3] &&
				jump_se_flg == true )
			{
				car.tiya_info.y_now[3] = result_height[3];
				//土煙
				if( car.hit_info.base_attr_id == 1 ||
					car.hit_info.base_attr_id == 2 )
				{
					H_Dirt_Calc( ctrl_id, 3 );
				}
			}
			else
			{
				no_edge[3] = true;
			}
			car.shassi_info.node_now[3].y = car.tiya_info.y_now[3];
		}
		else
		{
			script_game.h_car_race[ctrl_id].hit_info.base_outside_flg = true;
		}

		//ジャンプ判定
		script_game.h_car_race[ctrl_id].tiya_info.jump_flg		= false;
		script_game.h_car_race[ctrl_id].tiya_info.jump_flg_front	= false;
		// jump_flg is set only when all four tires are airborne. The airborne frame count stops at
		// 1000 and resets on any contact.
		if( no_edge[0] && no_edge[1] && no_edge[2] && no_edge[3] )
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_flg = true;
			if( script_game.h_car_race[ctrl_id].tiya_info.jump_flame_count < 1000 )
			{
				script_game.h_car_race[ctrl_id].tiya_info.jump_flame_count++;
			}
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_flame_count = 0;
		}

		if( no_edge[0] && no_edge[1] )
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_flg_front = true;
		}

		//前輪の着地
		if( ( script_game.h_car_race[ctrl_id].tiya_info.jump_front_count > 20 && !no_edge[0] ) ||
			( script_game.h_car_race[ctrl_id].tiya_info.jump_front_count > 20 && !no_edge[1] ) )
		{
			// Evaluated before the counter update, so it compares the airborne frames before this
			// one. After 21 airborne frames, with one front tire touching down now, the flag is
			// true for this frame only and the count then drops to 0.
			script_game.h_car_race[ctrl_id].tiya_info.jump_front_landing_flg = true;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_front_landing_flg = false;
		}

		if( no_edge[0] && no_edge[1] )
		{
			// Unlike the other counters, this one has no upper limit.
			script_game.h_car_race[ctrl_id].tiya_info.jump_front_count++;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_front_count = 0;
		}

		//後輪の着地
		if( ( script_game.h_car_race[ctrl_id].tiya_info.jump_rear_count > 15 && !no_edge[2] ) ||
			( script_game.h_car_race[ctrl_id].tiya_info.jump_rear_count > 15 && !no_edge[3] ) )
		{
			// The rear landing check uses a threshold of 15 frames instead of 20.
			script_game.h_car_race[ctrl_id].tiya_info.jump_rear_landing_flg = true;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_rear_landing_flg = false;
		}

		if( no_edge[2] && no_edge[3] )
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_rear_count++;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_rear_count = 0;
		}

		//ジャンプSE
		if( script_game.h_car_race[ctrl_id].tiya_info.jump_flg )
		{
			// Reloaded to 4 while jumping and decremented otherwise. The value goes 3, 2, 1, 0
			// after landing, so jump_flg_se stays true for three frames after touchdown.
			script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se = 4;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se--;
			if( script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se < 0 )
			{
				script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se = 0;
			}
		}

		if( script_game.h_car_race[ctrl_id].tiya_info.jump_weit_se > 0 )
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_flg_se = true;
		}
		else
		{
			script_game.h_car_race[ctrl_id].tiya_info.jump_flg_se = false;
		}

		// Receives this frame's four sampled surface ids in tire order.
		script_way_attribute.H_Car_Race_Way_Base_Attribute_Calc( ctrl_id, base_attr_id[0], base_attr_id[1], base_attr_id[2], base_attr_id[3] );
	}

	//	壁への入射角の計算
	private void H_Accident_Angle_Calc( int ctrl_id, Vector3 wall_nml )
	{
		// All three points are flattened to y = 0, so the angle check ignores height.
		Vector3 wall_pos;
		Vector3 center;
		Vector3 next_pos;

		center.x = script_game.h_car_race[ctrl_id].shassi_info.center.x;
		center.y = 0.0f;
		center.z = script_game.h_car_race[ctrl_id].shassi_info.center.z;

		wall_pos.x = center.x + ( wall_nml.x * -H_ACCIDENT_ANGLE_SCALE );
		wall_pos.y = 0.0f;
		wall_pos.z = center.z + ( wall_nml.z * -H_ACCIDENT_ANGLE_SCALE );

		next_pos.x = script_game.h_car_race[ctrl_id].shassi_info.handle_next_pos.x;
		next_pos.y = 0.0f;
		next_pos.z = script_game.h_car_race[ctrl_id].shassi_info.handle_next_pos.z;

		// If the angle at center between handle_next_pos and the wall-side point is below the
		// engine's limit, accident_id becomes 1. This method never sets it back.
		float angle = script_math.CalcAngleVector( next_pos, center, wall_pos );
		if( angle < script_hd_ez_car_engine.H_ACCIDENT_WALL_ROT_LIMIT )
		{
			script_game.h_car_race[ctrl_id].hit_info.accident_id = 1;
		}
	}

	//	土煙による跳ね
	private void H_Dirt_Calc( int ctrl_id, int tiya_id )
	{
		// The roll lies between 4.5 and 13.5. With a roll of 4.5 and a speed_km_max_rate of 0.5,
		// the tire rises by 0.225.
		float dirt = 4.5f + Random.Range( 0.0f, 9.0f );
		script_game.h_car_race[ctrl_id].tiya_info.y_now[tiya_id] += dirt * 0.1f * script_game.h_car_race[ctrl_id].shassi_info.speed_km_max_rate;
	}

	public void H_Wall_Nml_Get( GameModeGame.H_CAR_RACE car, out Vector3 nml )
	{
		// Returns the normal stored by the last wall hit, since each later hit overwrites it. For
		// front probes this is the unflipped normal.
		nml = car.hit_info.wall_nml;
	}

	public int H_Wall_Hit_Frame_Count_Get( GameModeGame.H_CAR_RACE car )
	{
		// Saturates at 1000 and is 0 on any frame without push-back.
		return car.hit_info.status_wall_hit_frame_count;
	}
}
