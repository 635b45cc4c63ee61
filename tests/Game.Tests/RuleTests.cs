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
		return (int)typeof(GameModeRanking).GetField("ranking_in_rank", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r);
	}

	[Fact]
	public void Ranking_sorts_the_new_score_in_and_finds_its_rank()
	{
		Play p = new Play();
		GameModeRanking r = Ranking(p, 90, 80, 70, 60, 50, 40, 30, 20, 10, 5);
		r.RankingOrderCalc(true, 65);
		Assert.Equal(new[] { 90, 80, 70, 65, 60, 50, 40, 30, 20, 10 }, Table(r));
		Assert.Equal(3, Rank(r));
		r.RankingOrderCalc(true, 70);
		Assert.Equal(new[] { 90, 80, 70, 70, 65, 60, 50, 40, 30, 20 }, Table(r));
		Assert.Equal(2, Rank(r));
		r.RankingOrderCalc(true, 3);
		Assert.Equal(20, r.RankingTableGet(9));
		Assert.Equal(10, Rank(r));
		r.RankingOrderCalc(false, 1000);
		Assert.Equal(90, r.RankingTableGet(0));
		Assert.Equal(10, Rank(r));
	}

	[Fact]
	public void Ranking_saves_and_loads_the_table_only_behind_its_check_id()
	{
		Play p = new Play();
		Assert.Equal(new int[10], Table(p.Script<GameModeRanking>()));
		Ranking(p, 300, 200, 100).Game2Save();
		p = new Play(true);
		Assert.Equal(new[] { 300, 200, 100, 0, 0, 0, 0, 0, 0, 0 }, Table(p.Script<GameModeRanking>()));
		string saved = File.ReadAllText("playerprefs.txt");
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
		MethodInfo poteto_calc = typeof(GameModeGame).GetMethod("PotetoCalc", BindingFlags.NonPublic | BindingFlags.Instance);
		System.Action<float, float, float> car_at = (x, y, z) =>
		{
			g.h_car_race[0].body_info.m[0, 3] = x;
			g.h_car_race[0].body_info.m[1, 3] = y;
			g.h_car_race[0].body_info.m[2, 3] = z;
			poteto_calc.Invoke(g, null);
		};
		g.score = 0;
		car_at(-253.8f + 21.5f, 10, -1.1f);
		car_at(-253.8f, 10 + 41.5f, -1.1f);
		Assert.Equal(0, g.score);
		car_at(-253.8f + 14, 10 + 35, -1.1f + 14);
		Assert.Equal(10, g.score);
		Assert.False(GameObject.Find("OBJ_POTETO_0").activeSelf);
		p.Run("0.001 end");
		Assert.True(GameObject.Find("Obj_Poteto_10(Clone)").activeSelf);
		car_at(-253.8f, 10, -1.1f);
		Assert.Equal(10, g.score);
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
		Assert.False(GameObject.Find("obj_smoke").transform.Find("ef_smork").GetComponent<ParticleSystem>().IsAlive());
		g.BreakPartsFlgOn(16);
		p.Run("6 end");
		Assert.Equal(4, off());
		Assert.True(GameObject.Find("obj_smoke").transform.Find("ef_smork").GetComponent<ParticleSystem>().IsAlive());
		Assert.Contains("SpriteGameOver[]", p.Run("0 screen", "0 end"));
	}
}
