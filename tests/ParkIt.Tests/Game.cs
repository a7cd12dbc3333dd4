using System;
using System.IO;
using System.Linq;
using ParkIt;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared steps: plays the example's scenes through Player and finds what they show.</summary>
public static class Game
{
	public static void Run(params string[] lines) { foreach (string line in lines) Player.Run(line); }

	/// <summary>Park It up to the main menu, the daily bonus claimed (100 coins).</summary>
	public static void Menu()
	{
		Player.Load("parkit");
		Run("wait 1.4", "click claim");
	}

	/// <summary>Park It from the start to a running game on platform 0.</summary>
	public static void Play()
	{
		Menu();
		Run("click play");
	}

	public static BoardManager.Board Board { get { return BoardManager.Instance.CurrentBoard; } }

	public static Platform Platform(int i) { return UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>().levelPlatforms[i]; }

	public static Car[] Cars { get { return UnityEngine.Object.FindObjectsOfType<Car>(); } }

	public static Car[] Queued { get { return Cars.Where(c => c.enabled && CarsCannon.Instance.IsInQueueOrQueueIsFull(c)).ToArray(); } }

	/// <summary>The result screen has counted the score and offers its next button.</summary>
	public static bool ResultShown()
	{
		GuiRectAnim next = ResultScreenController.Instance.resultScreenAnim.hideResultScreenButton;
		return Board == BoardManager.Board.resultScreen && next.show && next.GetComponent<UnityEngine.UI.Button>().interactable;
	}

	/// <summary>Runs frames until the condition holds, for at most the given seconds; then answers the condition.</summary>
	public static bool Until(Func<bool> done, float seconds = 10)
	{
		// The condition is checked before each frame, so nothing is stepped once it holds. With
		// seconds 0 no frame runs.
		for (float t = 0; t < seconds && !done(); t += Player.Frame) EngineHost.Step(Player.Frame);
		// A timeout gives false instead of throwing, so callers that need the condition must
		// assert on it.
		return done();
	}

	/// <summary>Fills platform 0 (one hold shoots its two cars) and waits until cars may be shot on platform 1.</summary>
	public static void ToPlatform1()
	{
		Play();
		Run("hold 0.3");
		Until(() => LevelManager.currentLevelChunkID == 1 && CarsCannon.Instance.allowInput);
	}

	/// <summary>
	/// Taps once a car shot now would cross the current platform's train this far from the end of its wagons
	/// (negative: into the wagons; positive: just behind the train, inside its near-miss margin).
	/// </summary>
	public static void ShootAtTrain(float gap)
	{
		Platform p = Platform(LevelManager.currentLevelChunkID);
		Train train = p.trains1.First(t => t.enabledTrain);
		Transform group = train.transform.Cast<Transform>().First(g => g.gameObject.activeSelf);
		float half = (group.GetComponent<BoxCollider>().size.x - 16) / 2;
		// This is the time a car shot now takes to reach the train's line. For example, a train 30
		// units ahead in platform z at car speed 15 gives 2 seconds.
		float arrival = p.transform.InverseTransformPoint(train.transform.position).z / CarsCannon.Instance.carsSpeed;
		Until(() =>
		{
			// This is where the active wagon group will be, relative to the crossing, when the car
			// gets there.
			float x = group.localPosition.x + train.speed * arrival;
			// A positive gap needs the group already past the crossing in its direction of travel,
			// with its end gap ±0.5 away. For example, half 10 and gap 6.5 means |x| between 16
			// and 17.
			return gap < 0 ? Mathf.Abs(x) < half + gap : x * train.speed > 0 && Mathf.Abs(Mathf.Abs(x) - half - gap) < 0.5f;
		});
		// The tap happens even if the wait timed out.
		Run("tap");
	}

	/// <summary>A car shot into the current platform's train; the game-over second passed (continue offer or result screen).</summary>
	public static void Crash()
	{
		ShootAtTrain(-3);
		Run("wait 1.4");
	}

	/// <summary>Wins the running level at once (NextChunk past the last platform) and waits for the result screen.</summary>
	public static void Win()
	{
		for (int i = 0; i < 4; i++) LevelManager.Instance.NextChunk();
		Until(ResultShown, 5);
	}

	/// <summary>Loads Park It with the plugin's settings file holding these lines, runs the check, restores the setting.</summary>
	public static void WithSettings(string settings, Action check)
	{
		string file = Path.GetTempFileName();
		string old = Environment.GetEnvironmentVariable(PluginManager.SettingsVariable);
		try
		{
			File.WriteAllText(file, settings);
			Environment.SetEnvironmentVariable(PluginManager.SettingsVariable, file);
			// The reset makes the plugin read the new file on the next load.
			PluginManager.Reset();
			Player.Load("parkit");
			check();
		}
		finally
		{
			// Runs even when the check throws. When old is null, the variable is removed again.
			Environment.SetEnvironmentVariable(PluginManager.SettingsVariable, old);
			// The second reset keeps later tests from seeing these settings.
			PluginManager.Reset();
			File.Delete(file);
		}
	}
}
