/*
 * Registers controllers for car-to-car collision in ten fixed slots indexed by ctrl_id, then tests
 * every ordered pair of registered cars on each call of H_Cars_Hit_Manager. Pairs whose body
 * matrices place them within H_CARS_HIT_CLIP_RAD are handed to Calc8NodeHit with their
 * node_hit_car_now nodes. On a hit, both cars get opposite push vectors through hd_ez_car_engine,
 * halved and capped at 3, and the push lengths, partner ids, hit bits and hit counts are recorded
 * for the getters. Awake must run first to allocate the arrays, and H_Cars_Hit_Manager_Init clears
 * the registrations.
 */
using UnityEngine;
using System;

public class hd_car_race_car_hit : MonoBehaviour
{
	// スクリプトID参照用
	GameModeGame script_game;
	hd_ez_car_engine script_hd_ez_car_engine;
	Math script_math;

	// 当たり判定登録数
	public enum H_CARS_HIT_MANAGER : int
	{
		/// <summary>
		/// Sizes every array in h_cars_hit_manager, so a ctrl_id used as an index must be 0 to 9.
		/// </summary>
		MAX = 10,
	};
	//-----------------------------------
	// 登録情報を保持する構造体
	//-----------------------------------
	public struct H_CARS_HIT_MANAGER_INFO
	{
		// ctrlで使っているのは[10]で不明番号がいるかもなので[10]
		public int[] regist_id;															// 登録ID
		public int[] regist_reaction_partner_type;								// 登録リ反応相手タイプ
		public int[] regist_sort;														// 登録ソート
		public int[] regist_hit_bit;													// 登録当たり判定bit

		// イカと車の当たり判定使用
		public int[] regist_enemy_id;													// 登録相手ソート

		// 最大値は持っていた方が良い。
		public int regist_sort_max;													    // 登録最大値

		//------------------
		// 情報
		//------------------
		// プレイヤー側の情報.
		public float[] push_back_my_length;												// 撥ね返し長さ.
		public float[] push_back_my_one_flame_length;									// 撥ね返し長さ、１フレーム分.

		// 相手側の情報.
		public float[] push_back_enemy_length;											// 撥ね返し長さ.
		public float[] push_back_enemy_one_flame_length;								// 撥ね返し長さ、１フレーム分.

		// 車の当たり判定無視.
		public bool[] ignore_flg;														// 車同士の当たり判定無視.

		// ヒット回数カウント.
		public int[] hit_count;															// ヒットからの経過カウント.
	};
	// 当たり判定のリアクション相手
	public enum H_CARS_HIT_REACTION_PARTNER_TYPE : int
	{
		PLAYER = 0,	        // プレイヤー
		RIVAL,          	// ライバル
		SMALL_FISH_STANDARD,// スタンダード小魚
		MAX,
	};

	/// <summary>
	/// Its arrays are null until Awake allocates them, so no method here may run before Awake.
	/// </summary>
	public H_CARS_HIT_MANAGER_INFO h_cars_hit_manager;

	// 判定を取るクリップ半径.
	float H_CARS_HIT_CLIP_RAD = 90.0f;

	//============================================================================
	/*!
	@brief		読込制御(Awake)
	*/
	//============================================================================
	void Awake()
	{
		// 構造体の配列を確保
		h_cars_hit_manager.regist_id                   = new int[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.regist_reaction_partner_type = new int[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.regist_sort                 = new int[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.regist_hit_bit              = new int[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.regist_enemy_id             = new int[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.push_back_my_length         = new float[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.push_back_my_one_flame_length = new float[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.push_back_enemy_length      = new float[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.push_back_enemy_one_flame_length = new float[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.ignore_flg                  = new bool[(int)H_CARS_HIT_MANAGER.MAX];
		h_cars_hit_manager.hit_count = new int[(int)H_CARS_HIT_MANAGER.MAX];

		// SBのスクリプトの取得
		script_game  = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		// Both helpers are taken from the main camera's object, which must carry hd_ez_car_engine
		// and Math components.
		script_hd_ez_car_engine = Camera.mainCamera.GetComponent<hd_ez_car_engine>();
		script_math = Camera.mainCamera.GetComponent<Math>();
	}

	//当たり判定のマネージャー初期化関数
	public void H_Cars_Hit_Manager_Init()
	{
		int i;

		// 情報初期化.
		for (i = 0; i < (int)H_CARS_HIT_MANAGER.MAX; i++)
		{
			// -1 marks a free slot, and Regist_Max_Calc counts only ids above -1; regist_enemy_id
			// and regist_hit_bit are not cleared here.
			h_cars_hit_manager.regist_id[i] = -1;
			h_cars_hit_manager.regist_reaction_partner_type[i] = -1;
			h_cars_hit_manager.regist_sort[i] = -1;
		}

		// 最大値初期化.
		h_cars_hit_manager.regist_sort_max = 0;

		// フラグリセット.
		H_Cars_Hit_Manager_Flg_Reset();
	}

	// フラグのリセット.
	public void H_Cars_Hit_Manager_Flg_Reset()
	{
		int i;

		for (i = 0; i < (int)H_CARS_HIT_MANAGER.MAX; i++)
		{
			h_cars_hit_manager.push_back_my_length[i] = 0.0f;
			h_cars_hit_manager.push_back_my_one_flame_length[i] = 0.0f;
			h_cars_hit_manager.push_back_enemy_length[i] = 0.0f;
			h_cars_hit_manager.push_back_enemy_one_flame_length[i] = 0.0f;
			h_cars_hit_manager.ignore_flg[i] = false;
			// Starting at 1000, the ceiling the manager counts up to, each car reads as having no
			// recent hit until a collision sets its count to 0.
			h_cars_hit_manager.hit_count[i] = 1000;
		}
	}

	// 当たり判定無視フラグオン.
	public void H_Cars_Hit_Manager_Ignore_Flg_On(int ctrl_id)
	{
		// A pair is skipped when either of its two cars has this flag set.
		h_cars_hit_manager.ignore_flg[ctrl_id] = true;
	}

	// 当たり判定無視フラグオフ.
	public void H_Cars_Hit_Manager_Ignore_Flg_Off(int ctrl_id)
	{
		h_cars_hit_manager.ignore_flg[ctrl_id] = false;
	}

	// 当たり判定用に登録する.
	public void H_Cars_Hit_Manager_Id_Set(int ctrl_id, int reaction_partner_type)
	{
		// Slot ctrl_id stores ctrl_id itself, so each regist_id entry is either -1 or its own
		// index.
		h_cars_hit_manager.regist_id[ctrl_id] = ctrl_id;
		h_cars_hit_manager.regist_reaction_partner_type[ctrl_id] = reaction_partner_type;
	}


	// 登録数を数える関数.
	public void H_Cars_Hit_Manager_Regist_Max_Calc()
	{
		int i;

		// 登録数初期化.
		h_cars_hit_manager.regist_sort_max = 0;

		// 話したコントロールのソートを行う.
		for (i = 0; i < (int)H_CARS_HIT_MANAGER.MAX; i++)
		{
			// The hit bits are cleared for all slots on every call, so they reflect only that
			// call's collisions.
			h_cars_hit_manager.regist_hit_bit[i] = 0;		// 当たり判定情報ビットの初期化.

			// 登録されてるかチェック.
			if (h_cars_hit_manager.regist_id[i] > -1)
			{
				// 登録されているので登録数をかぞえる.
				h_cars_hit_manager.regist_sort[h_cars_hit_manager.regist_sort_max] = h_cars_hit_manager.regist_id[i];
				h_cars_hit_manager.regist_sort_max++;
			}
		}
	}

	// 登録数を取得.
	public int H_Cars_Hit_Manager_Regist_Max_Get()
	{
		return (h_cars_hit_manager.regist_sort_max);
	}


	// 当たり判定マネージャー関数.
	public void H_Cars_Hit_Manager()
	{
		int i, j, k;

		// 判定用面
		Vector3[] hit_node_old = new Vector3[8];
		Vector3[] car_node_old = new Vector3[8];
		Vector3[] hit_node_now = new Vector3[8];
		Vector3[] node_now = new Vector3[8];

		// 当たり位置とバウンド方向を元に戻すベクトル量.
		Vector3 hit_pos;
		Vector3 bound_vec = new Vector3();

		bool hit_chk;

		int regist_id;
		int regist_sort;

		bool ignore_flg;

		// bit情報用
		int my_bit_calc_6 = 0;
		int my_bit_calc_7 = 0;

		Matrix4x4 my_trans;
		Matrix4x4 enemy_trans;
		Vector3 my_hantei = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 enemy_hantei = new Vector3(0.0f, 0.0f, 0.0f);

		// 登録数をカウント.
		H_Cars_Hit_Manager_Regist_Max_Calc();

		// 情報クリア.
		for (j = 0; j < H_Cars_Hit_Manager_Regist_Max_Get(); j++)
		{
			// 相手ＩＤのリセット.
			h_cars_hit_manager.regist_enemy_id[h_cars_hit_manager.regist_sort[j]] = -1;
		}

		// 噛ませたコントロールの当たり判定.
		for (k = 0; k < H_Cars_Hit_Manager_Regist_Max_Get(); k++)
		{
			// Counts up once per outer pass and stops at 1000, by car id as the reset below.
			if (h_cars_hit_manager.hit_count[h_cars_hit_manager.regist_sort[k]] < 1000)
			{
				h_cars_hit_manager.hit_count[h_cars_hit_manager.regist_sort[k]]++;
			}

			// Every ordered pair is visited, so each pair of cars is tested twice with the roles
			// swapped; a car paired with itself is dropped by the check below.
			for (i = 0; i < H_Cars_Hit_Manager_Regist_Max_Get(); i++)
			{
				regist_id = h_cars_hit_manager.regist_sort[i];
				// Both variables hold car ids from regist_sort: regist_id for the inner index i
				// and regist_sort for the outer index k.
				regist_sort = h_cars_hit_manager.regist_sort[k];

				// 相手の当たり判定が無視の場合はスルー.
				ignore_flg = h_cars_hit_manager.ignore_flg[regist_id] || h_cars_hit_manager.ignore_flg[regist_sort];

				if (ignore_flg == false)
				{
					// 行列を取得.
					script_hd_ez_car_engine.EzCarEngineBodyMatrixGet(regist_id, out my_trans);
					// Column 3 of each body matrix is read as the position for CalcLengthIn2d,
					// which gates the node test.
					script_hd_ez_car_engine.EzCarEngineBodyMatrixGet(regist_sort, out enemy_trans);

					// 位置ベクトルを計算.
					my_hantei.x = my_trans[0, 3];
					my_hantei.y = my_trans[1, 3];
					my_hantei.z = my_trans[2, 3];
					enemy_hantei.x = enemy_trans[0, 3];
					enemy_hantei.y = enemy_trans[1, 3];
					enemy_hantei.z = enemy_trans[2, 3];

					// 近接チェック.
					hit_chk = script_math.CalcLengthIn2d(my_hantei, enemy_hantei, H_CARS_HIT_CLIP_RAD);

					if (hit_chk == true)
					{
						if (regist_sort != regist_id)
						{
							// 判定面を設定.
							for (j = 0; j < 8; j++)
							{
								car_node_old[j] = script_game.h_car_race[regist_sort].shassi_info.node_hit_car_old[j];
								// hit_node_old gets regist_sort's node_hit_car_now and
								// hit_node_now gets regist_id's, and these two arrays are what
								// Calc8NodeHit compares.
								hit_node_old[j] = script_game.h_car_race[regist_sort].shassi_info.node_hit_car_now[j];
							}

							for (j = 0; j < 8; j++)
							{
								node_now[j] = script_game.h_car_race[regist_id].shassi_info.node_hit_car_old[j];
								hit_node_now[j] = script_game.h_car_race[regist_id].shassi_info.node_hit_car_now[j];
							}

							// 計算.
							hit_chk = script_math.Calc8NodeHit(hit_node_old,
															   hit_node_now,
															   out hit_pos,
															   out my_bit_calc_6, out my_bit_calc_7);
							if (hit_chk == true)
							{
								// bound_vec is hit_pos negated in x and z, and its y is zeroed
								// below.
								bound_vec.x = hit_pos.x * -1.0F;
								bound_vec.z = hit_pos.z * -1.0F;

								// regist_id's bits are assigned while regist_sort's are OR-ed, so
								// regist_sort gathers bits across its hits in one call and
								// regist_id keeps only its latest.
								h_cars_hit_manager.regist_hit_bit[regist_id] = my_bit_calc_7;
								h_cars_hit_manager.regist_hit_bit[regist_sort] |= my_bit_calc_6;

								// 衝突したらお互い速度を下げる
								hit_pos.x = hit_pos.x * 0.5f;
								hit_pos.y = 0.0f;
								hit_pos.z = hit_pos.z * 0.5f;

								bound_vec.x = bound_vec.x * 0.5f;
								bound_vec.y = 0.0f;
								bound_vec.z = bound_vec.z * 0.5f;

								// ３を最大に.
								float f_max = script_math.CalcVectorSize2d(bound_vec);

								// When the halved push is longer than 3, both vectors are
								// normalized and scaled to 3; for example, a hit_pos of (8,0,6)
								// halves to (4,0,3), size 5, and becomes (2.4,0,1.8), with
								// bound_vec the opposite.
								if (f_max > 3.0f)
								{
									f_max = 3.0f;

									hit_pos = Vector3.Normalize(hit_pos);
									bound_vec = Vector3.Normalize(bound_vec);

									hit_pos.x = hit_pos.x * f_max;
									hit_pos.z = hit_pos.z * f_max;

									bound_vec.x = bound_vec.x * f_max;
									bound_vec.z = bound_vec.z * f_max;
								}

								// 計算結果を入力する.
								script_hd_ez_car_engine.EzCarEngineAiTergetTransAddSet(regist_sort, hit_pos);
								script_hd_ez_car_engine.EzCarEngineAiTergetTransAddSet(regist_id, bound_vec);

								// 自分の撥ね返し値を取得.
								h_cars_hit_manager.push_back_my_length[regist_sort] = script_math.CalcVectorSize2d(bound_vec);
								h_cars_hit_manager.push_back_my_one_flame_length[regist_sort] = script_math.CalcVectorSize2d(bound_vec);
								// If a car hits several others in one call, its partner id holds
								// the last one processed.
								h_cars_hit_manager.regist_enemy_id[regist_sort] = regist_id;

								// 相手の撥ね返し値を取得.
								h_cars_hit_manager.push_back_enemy_length[regist_id] = script_math.CalcVectorSize2d(bound_vec);
								h_cars_hit_manager.push_back_enemy_one_flame_length[regist_id] = script_math.CalcVectorSize2d(bound_vec);
								h_cars_hit_manager.regist_enemy_id[regist_id] = regist_sort;

								// 補正値は最後に.

								// 計算結果を入力する.
								hit_pos.x = hit_pos.x * 1.04f;			// 最後にここで調整.
								hit_pos.z = hit_pos.z * 1.04f;
								bound_vec.x = bound_vec.x * 1.04f;
								bound_vec.z = bound_vec.z * 1.04f;

								// The inertia call gets 1.04 times the vectors given above; for
								// example, a capped length of 3 becomes 3.12.
								script_hd_ez_car_engine.EzCarEngineInertiaMovementSet(regist_id, bound_vec);
								// The count is reset by car id.
								h_cars_hit_manager.hit_count[regist_id] = 0;
								script_hd_ez_car_engine.EzCarEngineInertiaMovementSet(regist_sort, hit_pos);
								h_cars_hit_manager.hit_count[regist_sort] = 0;
							}
						}
					}
				}
			}
		}
	}

	// 撥ね返し値を取得.
	public float H_Cars_Hit_Manager_My_Hit_Length_Get(int ctrl_id)
	{
		// These getters index through regist_id, so for an unregistered ctrl_id they use index -1
		// and throw IndexOutOfRangeException.
		return (h_cars_hit_manager.push_back_my_length[h_cars_hit_manager.regist_id[ctrl_id]]);
	}
	public float H_Cars_Hit_Manager_My_Hit_Length_One_Flame_Get(int ctrl_id)
	{
		return (h_cars_hit_manager.push_back_my_one_flame_length[h_cars_hit_manager.regist_id[ctrl_id]]);
	}
	public float H_Cars_Hit_Manager_Enemy_Hit_Length_Get(int ctrl_id)
	{
		return (h_cars_hit_manager.push_back_enemy_length[h_cars_hit_manager.regist_id[ctrl_id]]);
	}
	public float H_Cars_Hit_Manager_Enemy_Hit_Length_One_Flame_Get(int ctrl_id)
	{
		return (h_cars_hit_manager.push_back_enemy_one_flame_length[h_cars_hit_manager.regist_id[ctrl_id]]);
	}
	public int H_Cars_Hit_Manager_Enemy_Ctrl_Id_Get(int ctrl_id)
	{
		return (h_cars_hit_manager.regist_enemy_id[h_cars_hit_manager.regist_id[ctrl_id]]);
	}

	// １フレーム分の撥ね返し値をクリアする関数.
	public void H_Cars_Hit_Manager_Cls()
	{
		int i;

		for (i = 0; i < (int)H_CARS_HIT_MANAGER.MAX; i++)
		{
			// Only the one-frame lengths are cleared; the other lengths stay until a new hit
			// overwrites them or Flg_Reset runs.
			h_cars_hit_manager.push_back_my_one_flame_length[i] = 0.0f;
			h_cars_hit_manager.push_back_enemy_one_flame_length[i] = 0.0f;
		}
	}

	// 当たり情報ビット値を取得.
	public int H_Cars_Hit_Manager_Hit_Bit_Get(int ctrl_id)
	{
		return (h_cars_hit_manager.regist_hit_bit[h_cars_hit_manager.regist_id[ctrl_id]]);
	}

	// 当たりカウントを取得.
	public int H_Cars_Hit_Manager_Hit_Count_Get(int ctrl_id)
	{
		// Indexed by ctrl_id directly, so this getter works whether or not the car is registered.
		return (h_cars_hit_manager.hit_count[ctrl_id]);
	}
}
