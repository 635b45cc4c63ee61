using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene is the engine's global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the scene through the player's own code, in a folder of its own for playerprefs.txt, and
// drives it with input scripts as the player does.
public class Play
{
	public static readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	public Play(bool keep_saves = false)
	{
		Directory.CreateDirectory(folder);
		Directory.SetCurrentDirectory(folder);
		if (!keep_saves) File.Delete("playerprefs.txt");
		Player.LoadScene();
	}

	// Runs the script (times from now) and returns what the player printed.
	public string Run(params string[] script)
	{
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Player.Run(script);
		}
		finally
		{
			Console.SetOut(old);
		}
		return output.ToString();
	}

	public T Script<T>(string name = "Main Camera") where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public GameModeGame game { get { return Script<GameModeGame>("ScriptGame"); } }
	public int mode { get { return Script<Main>().GameModeGet(); } }

	public Vector3 CarPos()
	{
		Matrix4x4 m = game.h_car_race[0].body_info.m;
		return new Vector3(m[0, 3], m[1, 3], m[2, 3]);
	}

	// Splash and title, then a tap on the left start button: the race is on.
	public void StartRace()
	{
		Run("6 click ButtonTitleStart_1", "7 end");
	}

	public static string Line(string output, string time)
	{
		foreach (string line in output.Split('\n'))
		{
			if (line.StartsWith(time + " screen:")) return line;
		}
		throw new Exception("no screen line at " + time + " in:\n" + output);
	}
}
