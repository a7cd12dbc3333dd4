// Part of the plain Unity stand-in (not Unity's code): the frame loop. Time advanced by the loop (never by the
// wall clock), Input set by the host, coroutines and Invoke, the scene manager, and EngineHost: the host side that
// Unity has no API for (open a scene, run one frame, set input, send pause, clear everything).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Drives the scene only through host calls. Each Step advances Time by the given amount, then
	/// runs Start, physics, Update, ready coroutines and due invokes, and LateUpdate. It then
	/// flushes pending destroys and clears per-frame input. A coroutine keeps a stack of nested
	/// enumerators and a readiness test set at each wait. A scene load destroys roots not kept
	/// across loads, builds the new scene with Awake held back, then reconciles and raises the
	/// scene events.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// Moves only when the host steps a frame, by the unscaled step, whereas Unity's follows
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void EndFrame()
		{
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysDown.Clear();
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> ready;
		internal bool done;
	}

	internal static class Scheduler
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due; public int frame; }
		internal static List<Coroutine> running = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in running.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; running.Remove(co); }
		}

		/// <summary>Runs the coroutine until its next wait, and sets what that wait is.</summary>
		private static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (co.done) return;
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; running.Remove(co); return; }
					continue;
				}
				object wait = top.Current;
				int frame = Time.frameCount;
				if (wait is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (wait is WaitForSeconds ws) { float until = Time.time + ws.seconds; co.ready = () => Time.frameCount > frame && Time.time >= until; }
				else if (wait is WaitForSecondsRealtime wr) { float until = Time.realtimeSinceStartup + wr.seconds; co.ready = () => Time.frameCount > frame && Time.realtimeSinceStartup >= until; }
				else if (wait is Coroutine other) co.ready = () => other == null || other.done;
				else co.ready = () => Time.frameCount > frame;
				return;
			}
		}

		internal static void RunFrame()
		{
			foreach (Coroutine co in running.ToList())
				if (!co.done && co.ready()) Advance(co);
			foreach (Invocation inv in invokes.ToList())
			{
				if (inv.frame >= Time.frameCount || Time.time < inv.due || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				Messages.Send(inv.owner, inv.method);
			}
		}
	}

	/// <summary>The host side: what Unity's player does around the scripts, driven by the example and the tests.</summary>
	public static class EngineHost
	{
		public static void Reset()
		{
			foreach (GameObject go in World.objects.Where(o => o.transform.parent == null).ToList()) World.DestroyNow(go);
			World.objects.Clear();
			World.components.Clear();
			World.pendingDestroy.Clear();
			Scheduler.running.Clear();
			Scheduler.invokes.Clear();
			Physics.Reset();
			Resources.Reset();
			Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Array.Clear(Input.held, 0, 3);
			Input.keys.Clear();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.DeleteAll();
			Random.Reset();
			AudioListener.Reset();
			Handheld.vibrateCount = 0;
			SceneManager.open = default(Scene);
		}

		public static void LoadScene(string name, Action build)
		{
			Scene old = SceneManager.open;
			foreach (GameObject go in World.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) World.DestroyNow(go);
			World.FlushDestroyed();
			if (old.IsValid()) SceneManager.RaiseUnloaded(old);
			SceneManager.open = new Scene(name, SceneManager.buildCount++);
			World.holdAwake++;
			try { build(); }
			finally { World.holdAwake--; }
			foreach (GameObject go in World.objects.ToList()) foreach (Component c in go.components.ToList()) World.Reconcile(c);
			SceneManager.RaiseActive(old, SceneManager.open);
			SceneManager.RaiseLoaded(SceneManager.open);
		}

		public static void Step(float deltaTime)
		{
			World.FlushDestroyed(); // Destroy called by the host between frames (a click) belongs to the frame before
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> behaviours = World.components.OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.enabledState || mb.started) continue;
				mb.started = true;
				if (Messages.Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
			}
			Physics.Step(Time.deltaTime);
			foreach (MonoBehaviour mb in behaviours) if (mb.enabledState && mb.started) Messages.Send(mb, "Update");
			Scheduler.RunFrame();
			foreach (MonoBehaviour mb in behaviours) if (mb.enabledState && mb.started) Messages.Send(mb, "LateUpdate");
			World.FlushDestroyed();
			Input.EndFrame();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Step(deltaTime);
		}

		public static void SetMouseButton(int button, bool isHeld)
		{
			if (isHeld != Input.held[button]) (isHeld ? Input.down : Input.up)[button] = true;
			Input.held[button] = isHeld;
		}
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && Input.keys.Add(key)) Input.keysDown.Add(key);
			if (!isHeld) Input.keys.Remove(key);
		}

		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		private static void Broadcast(string message, bool value)
		{
			foreach (MonoBehaviour mb in World.components.OfType<MonoBehaviour>().Where(m => m.gameObject.activeInHierarchy).ToList())
				Messages.Send(mb, message, value);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		private readonly string sceneName;
		private readonly int index;
		internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }
		public string name { get { return sceneName; } }
		/// <summary>
		/// Built from the name under a fixed folder, whereas Unity gives the scene asset's real
		/// path.
		/// </summary>
		public string path { get { return sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity"; } }
		/// <summary>
		/// Counts loads: each LoadScene, even of the same name, gets the next number, whereas
		/// Unity's is the scene's place in the build settings.
		/// </summary>
		public int buildIndex { get { return sceneName == null ? -1 : index; } }
		public bool IsValid() { return sceneName != null; }
	}

	public static class SceneManager
	{
		internal static Scene open;
		internal static int buildCount;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;
		public static int sceneCount { get { return open.IsValid() ? 1 : 0; } }
		public static Scene GetActiveScene() { return open; }
		/// <summary>
		/// The index is ignored; Unity throws for an index outside the loaded scenes.
		/// </summary>
		public static Scene GetSceneAt(int index) { return open; }

		internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
		internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
		internal static void RaiseActive(Scene old, Scene now) { activeSceneChanged?.Invoke(old, now); }
	}
}
