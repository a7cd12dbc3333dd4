using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Plays typed commands on the loaded scene as a player would, at a fixed 1/60 s a frame.</summary>
public static class Player
{
	public static readonly string[] Scenes = { "parkit", "fallingball", "bricks", "shader" };
	public const float Frame = 1f / 60f;
	public static string Scene;

	/// <summary>Clears the engine and the plugin, then builds the scene.</summary>
	public static void Load(string scene)
	{
		EngineHost.Reset();
		PluginManager.Reset();
		CrossRoad.PM.GamesAdsCounter = 0; // the game's own static, as at a fresh app start
		Scene = scene;
		switch (scene)
		{
			case "parkit": ParkItScene.Build(); break;
			case "fallingball": FallingBallScene.Build(); break;
			case "bricks": BricksScene.Build(); break;
			case "shader": ShaderScene.Build(); break;
			default: throw new ArgumentException("unknown scene " + scene);
		}
		EngineHost.Run(0.1f, Frame); // a player touches the screen only after its first frames: the Starts and the level load (a frame apart) have run
	}

	/// <summary>Runs one command line; false on quit.</summary>
	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				case "wait": EngineHost.Run(F(a, 1)); break;
				case "hold": Press(F(a, 2, 540), F(a, 3, 960)); EngineHost.Run(F(a, 1)); Release(); break;
				case "tap": Press(F(a, 1, 540), F(a, 2, 960)); EngineHost.Step(Frame); Release(); break;
				case "drag": Drag(F(a, 1), F(a, 2), F(a, 3), F(a, 4), F(a, 5, 0.5f)); break;
				case "key":
					KeyCode key = E<KeyCode>(Arg(a, 1));
					EngineHost.SetKey(key, true); EngineHost.Step(Frame);
					EngineHost.SetKey(key, false); EngineHost.Step(Frame);
					break;
				case "click": Arg(a, 1); Click(string.Join(" ", a.Skip(1))); break;
				case "pause": EngineHost.SendApplicationPause(true); EngineHost.Step(Frame); break;
				case "resume": EngineHost.SendApplicationPause(false); EngineHost.Step(Frame); break;
				case "video":
					bool none = Arg(a, 1).Equals("none", StringComparison.OrdinalIgnoreCase);
					if (!none) PluginManager.NextVideoOutcome = E<PluginManager.VideoOutcome>(a[1]);
					PluginManager.VideoAvailable = !none;
					break;
				case "state":
					if (Scene == "parkit") ParkItScene.PrintState();
					else if (Scene == "fallingball") FallingBallScene.PrintState();
					else if (Scene == "bricks") BricksScene.PrintState();
					else ShaderScene.PrintState();
					break;
				case "lod" when Scene == "shader": ShaderScene.SetLod((int)F(a, 1)); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (UsageException) { Console.WriteLine("bad arguments: " + line); }
		return true;
	}

	private class UsageException : Exception { }

	private static string Arg(string[] a, int i)
	{
		if (i >= a.Length) throw new UsageException();
		return a[i];
	}

	private static float F(string[] a, int i, float byDefault = float.NaN)
	{
		if (i >= a.Length && !float.IsNaN(byDefault)) return byDefault;
		if (!float.TryParse(Arg(a, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) throw new UsageException();
		return v;
	}

	private static T E<T>(string name) where T : struct
	{
		if (!Enum.TryParse(name, true, out T v) || !Enum.IsDefined(typeof(T), v)) throw new UsageException();
		return v;
	}

	private static void Press(float x, float y)
	{
		EngineHost.SetMousePosition(new Vector3(x, y, 0));
		EngineHost.SetMouseButton(0, true);
	}

	private static void Release()
	{
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step(Frame);
	}

	private static void Drag(float x0, float y0, float x1, float y1, float seconds)
	{
		Press(x0, y0);
		int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
		for (int i = 1; i <= frames; i++)
		{
			EngineHost.SetMousePosition(Vector3.Lerp(new Vector3(x0, y0, 0), new Vector3(x1, y1, 0), (float)i / frames));
			EngineHost.Step(Frame);
		}
		Release();
	}

	/// <summary>A player's tap on the named button: only when it is on screen (active, no GuiRectAnim on it or above it slid off) and interactable.</summary>
	private static void Click(string name)
	{
		Button button = UnityEngine.Object.FindObjectsOfType<Button>()
			.FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase) && b.isActiveAndEnabled && b.interactable && OnScreen(b.transform));
		if (button == null) Console.WriteLine("button " + name + " is not on screen");
		else button.onClick.Invoke();
		EngineHost.Step(Frame);
	}

	private static bool OnScreen(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			GuiRectAnim anim = t.GetComponent<GuiRectAnim>();
			if (anim != null && !anim.show) return false;
		}
		return true;
	}
}
