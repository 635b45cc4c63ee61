/*
 * Drives whole runs of the game through Play and checks what the player printed, the mode from
 * Main and objects found by name. Each test builds a fresh Play, which deletes playerprefs.txt
 * unless told to keep it. It then feeds Run a script of timed commands, with times counted from
 * the start of that call. Play.Line picks the screen line for one time, where each visible sprite
 * is printed with its sprite name in brackets. StartRace is the shared way into a race, and static
 * AdvertisementHandler state is read once the runs are done.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The jobs of a normal run: splash, title, race, ranking and back, through the player's scene.
public class GameTests
{
	/// <summary>
	/// The first and the last part to fly off, as the wrong-way test below checks both after every
	/// part is knocked.
	/// </summary>
	const string part_first = "_01_br_sofa_a_f_01";
	const string part_last = "_01_br_sofa_a_b_03";

	/// <summary>
	/// Returns whether the part's BoxCollider is enabled; in these tests a knocked-off part has it
	/// on.
	/// </summary>
	static bool PartOff(string name)
	{
		return GameObject.Find(name).GetComponent<BoxCollider>().enabled;
	}

	[Fact]
	public void Start_runs_the_splash_then_the_title()
	{
		Play p = new Play();
		// Screens are captured at 1 s and at 5 s, and the run stops at 5 s.
		string o = p.Run("1 screen", "5 screen", "5 end");
		Assert.Contains("ads off", o);
		// At 1 s only the splash fade sprite is on screen.
		Assert.Equal("1 screen: SpriteFade[]", Play.Line(o, "1").Trim());
		Assert.Contains("SpriteTitleCar[]", Play.Line(o, "5"));
		// By 5 s Main has moved to the title, and no ad has been shown yet.
		Assert.Equal((int)Main.GAME_MODE.TITLE, p.mode);
		Assert.False(AdvertisementHandler.shown);
	}

	[Fact]
	public void Title_animates_plays_its_music_and_shows_the_banner_for_10_s()
	{
		Play p = new Play();
		string o = p.Run("6 click ButtonBanner", "6 end");
		Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.unity3d.delbo", o);
		// The message has bounced to its floor, the car has slid in, the buttons pulse.
		Assert.Equal(50, GameObject.Find("SpriteTitleMsg").GetComponent<UISprite>().rect.y, 3);
		// The range allows for the car's slide-in easing toward its end position rather than
		// landing on one exact x.
		Assert.InRange(GameObject.Find("SpriteTitleCar").GetComponent<UISprite>().rect.x, -292, -288);
		GameObject start = GameObject.Find("ButtonTitleStart_1");
		Assert.True(start.activeSelf);
		// A scale other than 1 shows the button caught mid-pulse.
		Assert.NotEqual(1, start.transform.localScale.x);
		AudioSource bgm = p.Script<GameModeGame_AudioBgm>("AudioBgm").audio;
		Assert.True(bgm.isPlaying && bgm.loop);
		Assert.True(GameObject.Find("ButtonBanner").activeSelf);
		Assert.False(AdvertisementHandler.shown);
		// Seven more seconds bring the title to 13 s, past the 10 s the banner stays up. After
		// that the banner is hidden and the ad flag is set.
		p.Run("7 end");
		Assert.False(GameObject.Find("ButtonBanner").activeSelf);
		Assert.True(AdvertisementHandler.shown);
	}

	[Fact]
	public void Left_start_button_starts_the_race_in_the_normal_view()
	{
		Play p = new Play();
		// The first click comes during the splash and the second on the title. By 7 s the race
		// countdown is on screen.
		string o = p.Run("2 click ButtonTitleStart_1", "6 click ButtonTitleStart_1", "7 screen", "7 end");
		Assert.Contains("SpriteCountDownReady[]", Play.Line(o, "7"));
		Assert.Equal((int)Main.GAME_MODE.GAME, p.mode);
		// The left button leaves the headset flag off, so the split-view camera stays inactive.
		Assert.False(p.game.dive_camera_use_flg);
		Assert.False(GameObject.Find("Dive_Camera").activeSelf);
	}

	[Fact]
	public void Race_counts_time_speed_and_fries_then_hands_over_to_the_ranking()
	{
		Play p = new Play();
		p.StartRace();
		// Straight on, with no tilt, down the course from the start: fries 0 to 2.
		string race = Play.Line(p.Run("9 screen", "9 end"), "9");
		// A score of 30 is three fries at 10 each, printed as 3 in the tens digit and 0 in the
		// hundreds.
		Assert.Contains("SpriteScoreSuji_xx0x[num3] SpriteScoreSuji_x0xx[num0]", race);
		// The timer counts down; it reads 00 with the game-over sprite 48 s later.
		Assert.Contains("SpriteTimeSuji_0x[num4]", race);
		Assert.Contains("SpriteSpeedSuji_x0x[", race);
		Assert.Equal(30, p.game.score);
		// The body stays whole, its front (column 2) along -x and its up (column 1) up.
		GameModeGame.H_BODY_INFO body = p.game.h_car_race[0].body_info;
		foreach (Vector3 node in body.node_now) Assert.False(float.IsNaN(node.x + node.y + node.z));
		// A value near -1 in m[0,2] means the front axis has stayed along -x; m[1,1] near 1 keeps
		// the up axis vertical.
		Assert.InRange(body.m[0, 2], -1.001f, -0.99f);
		Assert.InRange(body.m[1, 1], 0.99f, 1.001f);
		Assert.Contains("SpriteGameOver[] SpriteTimeSuji_x0[num0] SpriteTimeSuji_0x[num0]", Play.Line(p.Run("48 screen", "48 end"), "48"));
		// Driving straight knocks no part off, even after time has run out.
		Assert.False(PartOff(part_first));
		p.Run("3 end");
		Assert.Equal((int)Main.GAME_MODE.RANKING, p.mode);
	}

	[Fact]
	public void Driving_the_wrong_way_knocks_every_part_off_and_retires_the_car()
	{
		Play p = new Play();
		p.StartRace();
		// Down the course (-x), turning left (-z), and round into the box at x > 292.
		p.Run("0.1 tilt -0.2", "4 end");
		Assert.InRange(p.CarPos().x, -300, 0);
		Assert.InRange(p.CarPos().z, -300, -100);
		Assert.False(PartOff(part_first));
		// After 8 more seconds in the box, every part has been knocked off and the car is retired.
		p.Run("8 end");
		Assert.True(PartOff(part_first) && PartOff(part_last));
		Assert.Contains("SpriteGameOver[]", p.Run("2 screen", "2 end"));
	}

	[Fact]
	public void Ranking_ranks_saves_and_shows_four_digits_a_row_then_returns_to_the_title()
	{
		// Three saved scores sit behind the load check id; slots 3 to 9 are absent from the file.
		File.WriteAllLines(Path.Combine(Play.folder, "playerprefs.txt"), new[] {
			"BurguerRunnerSaveData_LoadCheckId=673456", "BurguerRunnerSaveData_RankingTable0=12345",
			"BurguerRunnerSaveData_RankingTable1=4271", "BurguerRunnerSaveData_RankingTable2=30" });
		// Passing true keeps the seeded file, so the ranking loads it.
		Play p = new Play(true);
		// A score of 40 falls between 4271 and 30, so it should take row 2 and push 30 down to row
		// 3.
		p.game.score = 40;
		p.Script<Main>().GameModeSet((int)Main.GAME_MODE.RANKING);
		string o = p.Run("4 screen", "4 end");
		string ranking = Play.Line(o, "4");
		// Each row shows four digits, from ones (xxx0) to thousands (0xxx). So 12345 shows 5, 4, 3
		// and 2, and its ten-thousands digit is not shown.
		Assert.Contains("ranking_xxx0_0[num5] ranking_xx0x_0[num4] ranking_x0xx_0[num3] ranking_0xxx_0[num2]", ranking);
		Assert.Contains("ranking_xxx0_1[num1] ranking_xx0x_1[num7] ranking_x0xx_1[num2] ranking_0xxx_1[num4]", ranking);
		Assert.Contains("ranking_xxx0_2[num0] ranking_xx0x_2[num4] ranking_x0xx_2[num0] ranking_0xxx_2[num0]", ranking);
		// 30, moved down one row, keeps its ones and tens digits.
		Assert.Contains("ranking_xxx0_3[num0] ranking_xx0x_3[num3]", ranking);
		GameObject mark = GameObject.Find("OBJ_SpriteRankinkMark(Clone)");
		Assert.True(mark.activeSelf);
		// The mark sits on row 2: 240 minus two rows of 55 gives 130.
		Assert.Equal(240 - 2 * 55, mark.transform.position.y, 3);
		// The new order is written back at once, with 40 in slot 2 and 30 moved to slot 3.
		Assert.Contains("BurguerRunnerSaveData_RankingTable2=40", File.ReadAllText("playerprefs.txt"));
		Assert.Contains("BurguerRunnerSaveData_RankingTable3=30", File.ReadAllText("playerprefs.txt"));
		o = p.Run("6 screen", "6 end");
		Assert.Equal((int)Main.GAME_MODE.TITLE, p.mode);
		Assert.Contains("SpriteTitleCar[]", Play.Line(o, "6"));
	}

	[Fact]
	public void Escape_F2_and_Menu_quit_and_Keypad5_puts_the_car_back()
	{
		// Each key gets a fresh scene, pressed at 2 s.
		foreach (string key in new[] { "Escape", "F2", "Menu" })
		{
			Play q = new Play();
			string o = q.Run("2 key " + key, "9 screen");
			Assert.Contains(" quit", o);
			// No screen line is printed at 9 s because the player has already quit.
			Assert.DoesNotContain("screen", o);
		}
		Play p = new Play();
		p.StartRace();
		// Keypad5 at 5 s, then 0.05 s more, puts the car back near x 0, z -100 at height 27.32.
		p.Run("5 key Keypad5", "5.05 end");
		Vector3 pos = p.CarPos();
		Assert.InRange(pos.x, -15, 15);
		Assert.InRange(pos.z, -115, -85);
		Assert.Equal(27.32f, pos.y, 3);
	}

	[Fact]
	public void Ad_manager_makes_the_banner_and_turns_ads_on_at_its_first_update()
	{
		Play p = new Play();
		// The flag is cleared first, so only the ad manager's first update can set it again.
		AdvertisementHandler.DisableAds();
		// One 1 ms step is enough, and "ads on" is the only thing printed.
		string o = p.Run("0.001 end");
		Assert.Equal("ads on", o.Trim());
		Assert.Equal("YOUR_ADMOB_UNIT_ID", AdvertisementHandler.unitId);
		Assert.True(AdvertisementHandler.shown);
	}
}
