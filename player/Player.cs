// The engine player's part, and no more: it loads the scene (the root objects that the scripts
// look up, with the project's components where the lookups put them, and the title buttons'
// wiring) and runs frames, applying an input script.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Player
{
	// The scripts fetched through Camera.mainCamera.GetComponent, plus the ad manager.
	static readonly Type[] main_camera_scripts =
	{
		typeof(Math), typeof(Main), typeof(ScreenFade), typeof(Splash), typeof(GameModeTitle),
		typeof(GameModeStandSelect), typeof(GameModeRanking), typeof(GameModeGame_CountDown),
		typeof(GameModeGame_GameOver), typeof(GameModeGame_Time), typeof(GameModeGame_Score),
		typeof(GameModeGame_UiSpeed), typeof(GameModeGame_Dbg), typeof(Dbg), typeof(Flick),
		typeof(HIDEcarRaceUtil), typeof(hd_table), typeof(hd_car_formation), typeof(hd_car_engine),
		typeof(hd_ez_car_engine), typeof(hd_ez_car_higher_info), typeof(hd_ez_hit), typeof(hd_car_race),
		typeof(hd_car_race_camera), typeof(hd_car_race_car_hit), typeof(hd_car_race_io),
		typeof(hd_car_race_move), typeof(hd_car_race_suspension), typeof(hd_car_race_tiya),
		typeof(hd_car_race_way_attribute), typeof(hd_car_race_way_hit), typeof(hd_hit_se_effect),
		typeof(hd_replay_record), typeof(hd_sound_effect), typeof(AdvertisementManager),
	};

	// The other root objects and the script each carries.
	static readonly Dictionary<string, Type> root_scripts = new Dictionary<string, Type>
	{
		{ "ScriptGame", typeof(GameModeGame) }, { "AudioSeSystem", typeof(AudioSeSystem) },
		{ "AudioBgm", typeof(GameModeGame_AudioBgm) }, { "AudioGameSe", typeof(GameModeGame_AudioSe) },
		{ "AudioSeMuffler", typeof(GameModeGame_AudioSeMuffler) }, { "AudioSeSkil", typeof(GameModeGame_AudioSeSkil) },
		{ "AudioSeHit", typeof(GameModeGame_AudioSeHit) }, { "AudioSeEat", typeof(GameModeGame_AudioSeEat) },
		{ "AudioSeFire", typeof(GameModeGame_AudioSeFire) }, { "AudioSeBrake", typeof(GameModeGame_AudioSeBrake) },
		{ "CameraCalc", typeof(GameModeGame_Camera) }, { "Obj_Skidmark", typeof(Skidmarks) },
		{ "Obj_Shadow", typeof(Shadow) }, { "ButtonEvent", typeof(ButtonEventScript) },
	};

	static readonly string[] title_buttons = { "ButtonTitleStart_1", "ButtonTitleStart_2", "ButtonBanner" };

	// As the engine loads a scene: every object and component first, then Awake on each.
	public static void LoadScene()
	{
		Engine.Reset();
		List<GameObject> roots = new List<GameObject>();
		GameObject main_camera = new GameObject("Main Camera");
		main_camera.tag = "MainCamera";
		main_camera.SetActive(false);
		main_camera.AddComponent<Camera>();
		foreach (Type t in main_camera_scripts) main_camera.AddComponent(t);
		roots.Add(main_camera);
		foreach (KeyValuePair<string, Type> kv in root_scripts)
		{
			GameObject go = new GameObject(kv.Key);
			go.SetActive(false);
			go.AddComponent(kv.Value);
			roots.Add(go);
		}
		GameObject ui_root = new GameObject("UI Root");
		ButtonEventScript button_event = GameObject.Find("ButtonEvent").GetComponent<ButtonEventScript>();
		foreach (string name in title_buttons)
		{
			UIButton button = ui_root.transform.Find(name).GetComponent<UIButton>();
			EventDelegate.Add(button.onClick, button_event.Test_OnHoverOver);
		}
		foreach (GameObject go in roots) go.SetActive(true);
	}

	// A tap on the active object of that name: its button's onClick and its scripts' OnClick.
	static void Click(string name)
	{
		foreach (GameObject go in Engine.AllObjects())
		{
			if (go.name != name || !go.activeInHierarchy) continue;
			go.GetComponent<UIButton>().Click();
			Engine.SendMessage(go, "OnClick");
			return;
		}
	}

	static string ScreenLine()
	{
		List<string> parts = new List<string>();
		foreach (GameObject go in Engine.AllObjects())
		{
			if (!go.activeInHierarchy) continue;
			foreach (Component c in go.GetComponents())
			{
				if (c is UISprite) parts.Add(go.name + "[" + ((UISprite)c).spriteName + "]");
			}
		}
		return string.Join(" ", parts);
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// Runs frames until Application.Quit, an "end" line or the end of the script. Each line is
	// "TIME COMMAND [ARG]", TIME in seconds of game time from the start.
	public static void Run(IEnumerable<string> script)
	{
		List<string[]> lines = new List<string[]>();
		foreach (string line in script)
		{
			string[] words = line.Trim().Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length >= 2 && !line.TrimStart().StartsWith("#")) lines.Add(words);
		}
		lines.Sort((a, b) => Number(a[0]).CompareTo(Number(b[0])));
		float time = 0;
		int next = 0;
		while (next < lines.Count && !Application.quitRequested)
		{
			for (; next < lines.Count && Number(lines[next][0]) <= time; next++)
			{
				string[] w = lines[next];
				string arg = w.Length > 2 ? w[2].Trim() : "";
				switch (w[1])
				{
				case "click": Click(arg); break;
				case "key": Input.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
				case "tilt": Input.acceleration = new Vector3(Number(arg), 0, 0); break;
				case "compass": Input.compass.rawVector = new Vector3(Number(arg), 0, 0); break;
				case "screen": Console.WriteLine(w[0] + " screen: " + ScreenLine()); break;
				case "end": return;
				default: throw new ArgumentException("unknown input: " + string.Join(" ", w));
				}
			}
			Engine.Frame();
			Input.keys.Clear();
			time += Time.deltaTime;
		}
		if (Application.quitRequested) Console.WriteLine(time.ToString("0.00", CultureInfo.InvariantCulture) + " quit");
	}

	public static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project player -- INPUT_FILE");
			return 2;
		}
		LoadScene();
		Run(File.ReadAllLines(args[0]));
		return 0;
	}
}
