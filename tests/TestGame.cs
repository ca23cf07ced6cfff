using System;
using System.IO;
using UnityEngine;
using AI;

/// <summary>
/// A game started as the example starts it, in a fresh save folder, driven with the example's commands.
/// </summary>
public sealed class TestGame
{
	public readonly Game Game;
	public readonly string SaveDir;

	public TestGame(string saveDir = null, bool atLoader = false)
	{
		SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Random.seed = 1;
		ResetGameStatics();
		Game = Game.Start(SaveDir, atLoader);
	}

	// A new process starts the game's own singletons afresh; tests start several games in one.
	static void ResetGameStatics()
	{
		Alliance.Clean();
		DecisionMap.Instance.Reset(false);
		RocketMap.Instance.Clean();
		EvdarelCommon.AnalyticsCommon.LoggedEvents.Clear();
	}

	/// <summary>Runs the commands in turn and returns all they printed.</summary>
	public string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string c in commands)
		{
			output += Game.Run(c);
		}
		return output;
	}

	/// <summary>Selection menu, then a game as the first unlocked alliance (USA) against that many CPU enemies.</summary>
	public string StartAsUsa(int enemies = 2)
	{
		return Run("click Do_ToMenu1", "click Do_StartGame" + enemies, "wait 1.5");
	}

	public static Nation Nation(string name)
	{
		return GameObject.Find(name).GetComponent<Nation>();
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
