/*
 * Checks the rules under the race and the ranking by calling GameModeGame, GameModeRanking and the
 * car helper scripts directly on a live scene. Private members are reached through reflection.
 * Ranking fills all 10 table slots, Table reads them back, and Rank reads the private
 * ranking_in_rank. The race tests start a race with StartRace, then set the car's matrix or nodes
 * by hand. They call the per-frame routines directly, or advance time with Run so the scene's own
 * updates act.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the race and the ranking rest on.
public class RuleTests
{
	static GameModeRanking Ranking(Play p, params int[] table)
	{
		GameModeRanking r = p.Script<GameModeRanking>();
		// Slots past the given scores are zeroed so nothing from an earlier state leaks in.
		for (int i = 0; i < 10; i++) r.RankingTableSet(i, i < table.Length ? table[i] : 0);
		return r;
	}

	static int[] Table(GameModeRanking r)
	{
		int[] t = new int[10];
		for (int i = 0; i < 10; i++) t[i] = r.RankingTableGet(i);
		return t;
	}

	static int Rank(GameModeRanking r)
	{
		// The rank found by RankingOrderCalc is private, so it is read through reflection.
		return (int)typeof(GameModeRanking).GetField("ranking_in_rank", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r);
	}

	[Fact]
	public void Ranking_sorts_the_new_score_in_and_finds_its_rank()
	{
		Play p = new Play();
		GameModeRanking r = Ranking(p, 90, 80, 70, 60, 50, 40, 30, 20, 10, 5);
		// 65 goes in at index 3, everything below moves down one, and 5 drops off the end.
		r.RankingOrderCalc(true, 65);
		Assert.Equal(new[] { 90, 80, 70, 65, 60, 50, 40, 30, 20, 10 }, Table(r));
		Assert.Equal(3, Rank(r));
		// A tie takes the first equal slot, index 2, ahead of the 70 already there.
		r.RankingOrderCalc(true, 70);
		Assert.Equal(new[] { 90, 80, 70, 70, 65, 60, 50, 40, 30, 20 }, Table(r));
		Assert.Equal(2, Rank(r));
		// 3 is below every entry, so the table stays as it is and the rank is 10, outside the
		// table.
		r.RankingOrderCalc(true, 3);
		Assert.Equal(20, r.RankingTableGet(9));
		Assert.Equal(10, Rank(r));
		// With false, nothing is inserted, even a score that would top the table.
		r.RankingOrderCalc(false, 1000);
		Assert.Equal(90, r.RankingTableGet(0));
		Assert.Equal(10, Rank(r));
	}

	[Fact]
	public void Ranking_saves_and_loads_the_table_only_behind_its_check_id()
	{
		Play p = new Play();
		// A fresh scene has no save file, so all 10 slots load as 0.
		Assert.Equal(new int[10], Table(p.Script<GameModeRanking>()));
		Ranking(p, 300, 200, 100).Game2Save();
		p = new Play(true);
		Assert.Equal(new[] { 300, 200, 100, 0, 0, 0, 0, 0, 0, 0 }, Table(p.Script<GameModeRanking>()));
		string saved = File.ReadAllText("playerprefs.txt");
		// Changing the check id makes the next load ignore the saved table.
		File.WriteAllText("playerprefs.txt", saved.Replace("LoadCheckId=673456", "LoadCheckId=1"));
		p = new Play(true);
		Assert.Equal(new int[10], Table(p.Script<GameModeRanking>()));
	}

	// A fry is taken within 21 on the ground and 41 in 3-D, once, for 10 (a big one 30).
	[Fact]
	public void Fries_are_picked_up_by_distance_once_each()
	{
		Play p = new Play();
		p.StartRace();
		GameModeGame g = p.game;
		// PotetoCalc is private; car_at sets the translation column of the car's matrix, then runs
		// it once.
		MethodInfo poteto_calc = typeof(GameModeGame).GetMethod("PotetoCalc", BindingFlags.NonPublic | BindingFlags.Instance);
		System.Action<float, float, float> car_at = (x, y, z) =>
		{
			g.h_car_race[0].body_info.m[0, 3] = x;
			g.h_car_race[0].body_info.m[1, 3] = y;
			g.h_car_race[0].body_info.m[2, 3] = z;
			poteto_calc.Invoke(g, null);
		};
		g.score = 0;
		// The first spot is 21.5 away on the ground; the second is 41.5 straight above. Each is
		// just past its limit, so neither scores.
		car_at(-253.8f + 21.5f, 10, -1.1f);
		car_at(-253.8f, 10 + 41.5f, -1.1f);
		Assert.Equal(0, g.score);
		// On the ground the gap is root of (14² + 14²), about 19.8; in 3-D it is root 1617, about
		// 40.2. Both are inside their limits, so the fry scores 10.
		car_at(-253.8f + 14, 10 + 35, -1.1f + 14);
		Assert.Equal(10, g.score);
		Assert.False(GameObject.Find("OBJ_POTETO_0").activeSelf);
		p.Run("0.001 end");
		// The +10 pop-up appears on the next frame.
		Assert.True(GameObject.Find("Obj_Poteto_10(Clone)").activeSelf);
		// Coming back to the same fry scores nothing, because it is already taken.
		car_at(-253.8f, 10, -1.1f);
		Assert.Equal(10, g.score);
		// The big fry adds 30, taking the score to 40, and its pop-up replaces the +10 one.
		car_at(-655.6f, 108, -1109.5f);
		Assert.Equal(40, g.score);
		p.Run("0.001 end");
		Assert.True(GameObject.Find("Obj_Poteto_30(Clone)").activeSelf);
		Assert.False(GameObject.Find("Obj_Poteto_10(Clone)").activeSelf);
	}

	// Parts fly off one a slot in order; a request while one runs is dropped; the last part retires
	// the car.
	[Fact]
	public void Knocks_break_parts_off_in_order_until_the_car_retires()
	{
		Play p = new Play();
		p.StartRace();
		GameModeGame g = p.game;
		string[] parts = { "_01_br_sofa_a_f_01", "_01_br_sofa_a_l_01", "_01_br_sofa_a_l_02", "_01_br_sofa_a_r_01" };
		System.Func<int> off = () =>
		{
			int n = 0;
			foreach (string name in parts) if (GameObject.Find(name).GetComponent<BoxCollider>().enabled) n++;
			return n;
		};
		g.BreakPartsFlgOn(2);
		g.BreakPartsFlgOn(12);
		p.Run("2 end");
		Assert.Equal(2, off());
		g.BreakPartsFlgOn(1);
		p.Run("1 end");
		Assert.Equal(3, off());
		// The smoke is not yet running with three parts off.
		Assert.False(GameObject.Find("obj_smoke").transform.Find("ef_smork").GetComponent<ParticleSystem>().IsAlive());
		g.BreakPartsFlgOn(16);
		p.Run("6 end");
		Assert.Equal(4, off());
		// The smoke starts only once the fourth part is off, and the game-over sprite follows at
		// once.
		Assert.True(GameObject.Find("obj_smoke").transform.Find("ef_smork").GetComponent<ParticleSystem>().IsAlive());
		Assert.Contains("SpriteGameOver[]", p.Run("0 screen", "0 end"));
	}

	// The chase camera swings aside as the steering eases in.
	[Fact]
	public void Race_camera_swings_with_the_steering()
	{
		Play p = new Play();
		p.StartRace();
		p.Run("3 end");
		hd_car_race_camera cam = p.Script<hd_car_race_camera>();
		// The first call sets the camera position for straight steering.
		cam.H_Car_Race_Camera_Calc(0);
		Vector3 straight = cam.h_camera_info[0].v;
		p.game.h_car_race[0].engine_info.io_steer_rate = 1;
		// Thirty calls at full steering let the easing carry the camera aside by 1 to 5 units on
		// the ground.
		for (int i = 0; i < 30; i++) cam.H_Car_Race_Camera_Calc(0);
		Assert.InRange(p.Script<Math>().CalcLength2d(straight, cam.h_camera_info[0].v), 1, 5);
	}

	// A push moves the chassis back into shape, and each push adds to the car's sideways
	// inertia, which stays within 3 however often it comes.
	[Fact]
	public void Pushes_keep_the_chassis_rigid_and_add_to_the_inertia_up_to_3()
	{
		Play p = new Play();
		p.StartRace();
		hd_ez_car_engine engine = p.Script<hd_ez_car_engine>();
		Math math = p.Script<Math>();
		Vector3[] nodes = p.game.h_car_race[0].shassi_info.node_now;
		// Node 1 is pulled out of shape before the push, so the push must restore the chassis
		// lengths.
		nodes[1] += new Vector3(2, 0, 1);
		engine.EzCarEngineAiTergetTransAddSet(0, new Vector3(1, 0, 0));
		Assert.Equal(15.2f, math.CalcLength2d(nodes[0], nodes[1]), 2);
		Assert.Equal(18.66f, math.CalcLength2d(nodes[1], nodes[3]), 2);
		// Only x and z count: the y of 5 is dropped.
		engine.EzCarEngineInertiaMovementSet(0, new Vector3(1.2f, 5, 1.6f));
		Assert.Equal(new Vector3(1.2f, 0, 1.6f), p.game.h_car_race[0].shassi_info.inertia_movement_v);
		// The two pushes add to (2.4, 0, 3.2), which has length 4. It is cut to length 3 in the
		// same direction.
		engine.EzCarEngineInertiaMovementSet(0, new Vector3(1.2f, 0, 1.6f));
		Assert.Equal(3, p.game.h_car_race[0].shassi_info.inertia_movement_v.magnitude, 3);
	}

	// Cars 0 and 2 (no car 1) overlap, then part: each one's count since its hit runs under its id.
	[Fact]
	public void Car_hits_are_counted_under_each_car_id()
	{
		Play p = new Play();
		p.StartRace();
		hd_car_race_car_hit hit = p.Script<hd_car_race_car_hit>();
		GameModeGame.H_CAR_RACE[] cars = p.game.h_car_race;
		hit.H_Cars_Hit_Manager_Id_Set(2, 0);
		// Car 2 is laid on car 0, with its hit nodes shifted 2 along x, so the two outlines
		// overlap.
		cars[2].body_info.m = cars[0].body_info.m;
		for (int i = 0; i < 8; i++) cars[2].shassi_info.node_hit_car_now[i] = cars[0].shassi_info.node_hit_car_now[i] + new Vector3(2, 0, 0);
		hit.H_Cars_Hit_Manager();
		// After the first pass, car 0's count is still 0; the second pass moves it to 1 and adds 1
		// to car 2's count.
		Assert.Equal(0, hit.H_Cars_Hit_Manager_Hit_Count_Get(0));
		int count = hit.H_Cars_Hit_Manager_Hit_Count_Get(2);
		hit.H_Cars_Hit_Manager();
		Assert.Equal(1, hit.H_Cars_Hit_Manager_Hit_Count_Get(0));
		Assert.Equal(count + 1, hit.H_Cars_Hit_Manager_Hit_Count_Get(2));
		// Id 1 holds no car, and its count reads 1000.
		Assert.Equal(1000, hit.H_Cars_Hit_Manager_Hit_Count_Get(1));
	}
}
