/*
 * Checks the headset way in and the split view that follows. Either the right start button or a
 * compass swing on the title sets dive_camera_use_flg and moves Main to ADJUST. The set-up screen
 * counts down on both its normal and _VR digit sprites. The race shows _VR copies of the HUD, and
 * the ranking draws both halves apart. Headset() is the shared entry: it clicks at 6 s and runs to
 * 6.6 s. The countdown test steps the scene in 1 ms runs while sampling sprites and one-shot
 * sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The headset way in: set-up screen, split-view race and ranking.
public class HeadsetTests
{
	// The right start button, or a magnet flick on the title, leads to the set-up screen.
	static Play Headset(string how = "6 click ButtonTitleStart_2")
	{
		Play p = new Play();
		// The title must be on screen before the input counts, so the trigger comes at 6 s and the
		// run stops at 6.6 s, once set-up has begun.
		p.Run(how, "6.6 end");
		return p;
	}

	[Fact]
	public void Right_button_or_a_magnet_flick_ends_the_title_in_headset_mode()
	{
		foreach (string how in new[] { "6 click ButtonTitleStart_2", "6 compass 400" })
		{
			Play p = new Play();
			// A reading of 0 at 5 s is the baseline that the 400 reading at 6 s is measured
			// against.
			p.Run("5 compass 0", how, "6.6 end");
			Assert.True(p.game.dive_camera_use_flg);
			Assert.Equal((int)Main.GAME_MODE.ADJUST, p.mode);
		}
	}

	[Fact]
	public void Compass_counts_only_a_rise_to_310_or_more_in_size()
	{
		Play p = new Play();
		// Neither 305 nor -309 reaches 310 in size, and the fall to 200 does not count, so the
		// title stays.
		p.Run("4 compass 305", "5 compass -309", "5.5 compass 200", "6.6 end");
		Assert.Equal((int)Main.GAME_MODE.TITLE, p.mode);
		// -310 reaches 310 in size, so a swing the other way counts too.
		p.Run("0.1 compass -310", "0.7 end");
		Assert.Equal((int)Main.GAME_MODE.ADJUST, p.mode);
		Assert.True(p.game.dive_camera_use_flg);
	}

	[Fact]
	public void Set_up_shows_the_instructions_once_then_counts_down_to_the_race()
	{
		string lang = Environment.GetEnvironmentVariable("LANG");
		// The Japanese locale selects the _JP instruction card; the old value is put back in
		// finally so later tests see the usual language.
		Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		Play p;
		string o;
		try
		{
			p = Headset();
			o = p.Run("1 screen", "1 end");
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
		Assert.Contains("[setumei_JP] OBJ_SpriteSetumeiCard(Clone)[]", Play.Line(o, "1"));
		// Running 8.5 s more brings the set-up close to its countdown.
		p.Run("8.5 end");
		AudioSeSystem se = p.Script<AudioSeSystem>("AudioSeSystem");
		// Fresh clips make go and tick distinct objects, so the reference check below can tell
		// them apart.
		se.se_count_down = new AudioClip();
		se.se_count_go = new AudioClip();
		// Earlier sounds are cleared so only those played during the countdown are sampled.
		se.audio.oneShots.Clear();
		List<string> seen = new List<string>();
		while (p.mode == (int)Main.GAME_MODE.ADJUST)
		{
			string num = GameObject.Find("OBJ_SpriteAdustSuji").GetComponent<UISprite>().spriteName;
			string num_vr = GameObject.Find("OBJ_SpriteAdustSuji_VR").GetComponent<UISprite>().spriteName;
			Assert.Equal(num, num_vr);
			// An entry is added only when the digit changes; StartsWith is used because entries
			// gain a " tick" or " go" suffix.
			if (seen.Count == 0 || !seen[seen.Count - 1].StartsWith(num)) seen.Add(num);
			List<AudioClip> shots = se.audio.oneShots;
			// The latest one-shot marks the digit it sounded with, then the list is cleared for
			// the next 1 ms step.
			if (shots.Count > 0) seen[seen.Count - 1] += shots[shots.Count - 1] == se.se_count_go ? " go" : " tick";
			shots.Clear();
			p.Run("0.001 end");
		}
		// 5 shows silently, 4 to 1 each tick, and 0 plays the go sound as the race starts.
		Assert.Equal(new[] { "num5", "num4 tick", "num3 tick", "num2 tick", "num1 tick", "num0 go" }, seen);
		Assert.Equal((int)Main.GAME_MODE.GAME, p.mode);
		// A second headset game goes straight to the countdown.
		while (p.mode != (int)Main.GAME_MODE.TITLE) p.Run("1 end");
		string again = Play.Line(p.Run("3 click ButtonTitleStart_2", "4 screen", "4 end"), "4");
		// The second time, set-up starts straight at 5 with no instruction card.
		Assert.Contains("OBJ_SpriteAdustSuji[num5]", again);
		Assert.DoesNotContain("setumei", again);
	}

	[Fact]
	public void Race_shows_the_VR_copies_and_turns_the_fries_to_the_left_eye()
	{
		Play p = Headset();
		string o = p.Run("16 screen", "16 end");
		Assert.Contains("SpriteCountDownReady[] SpriteCountDownReady_VR[]", Play.Line(o, "16"));
		GameObject dive = GameObject.Find("Dive_Camera");
		Assert.True(dive.activeSelf);
		// Turning the headset camera 30 degrees about y turns the fries to the same yaw, as
		// OBJ_POTETO_5 shows below.
		dive.transform.localRotation = Quaternion.Euler(0, 30, 0);
		o = p.Run("10 screen", "10 end");
		string race = Play.Line(o, "10");
		foreach (string vr in new[] { "SpriteSpeedSuji_x0x_VR[", "SpriteTime_VR[] SpriteTimeSuji_x0_VR[", "SpriteScore_VR[] SpriteScoreSuji_xxx0_VR[num0]" })
		{
			Assert.Contains(vr, race);
		}
		Assert.Equal(30, GameObject.Find("OBJ_POTETO_5").transform.rotation.eulerAngles.y, 2);
		// The three screen captures make sure the _VR game-over sprite is caught as the time runs
		// out.
		Assert.Contains("SpriteGameOver_VR[]", p.Run("45 screen", "46 screen", "47 screen", "47 end"));
	}

	[Fact]
	public void Ranking_shows_each_half_a_quarter_screen_from_the_middle()
	{
		Play p = new Play();
		// The flag is set directly, so the ranking opens in split view without going through
		// set-up.
		p.game.dive_camera_use_flg = true;
		p.game.score = 20;
		p.Script<Main>().GameModeSet((int)Main.GAME_MODE.RANKING);
		string o = p.Run("4 screen", "4 end");
		Assert.Contains("OBJ_SpriteTitle(Clone)[] OBJ_SpriteTitle(Clone)[] ranking_xxx0_0[num0] ranking_xxx0_VR_0[num0] ranking_xx0x_0[num2] ranking_xx0x_VR_0[num2]", Play.Line(o, "4"));
		// The two copies of a digit sit 320 either side of the same x of 100.
		Assert.Equal(100 + 320, GameObject.Find("ranking_xxx0_0").transform.position.x, 3);
		Assert.Equal(100 - 320, GameObject.Find("ranking_xxx0_VR_0").transform.position.x, 3);
		Assert.Equal(-320 + 320, GameObject.Find("OBJ_SpriteTitle(Clone)").GetComponent<UISprite>().rect.x, 3);
		// Every object is scanned because Find returns only one of the duplicate marks and plates.
		foreach (GameObject go in Engine.AllObjects())
		{
			// With an empty table, the score of 20 takes row 0, at y 240, in both halves.
			if (go.name == "OBJ_SpriteRankinkMark(Clone)") Assert.Equal(240, go.transform.position.y, 3);
			if (go.name == "OBJ_SpriteRankingPlate(Clone)") Assert.Equal(320, System.Math.Abs(go.transform.position.x), 3);
		}
	}
}
