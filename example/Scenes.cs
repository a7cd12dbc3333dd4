using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What the scene builders share: objects as a scene file lays them out, and printing.</summary>
public static class SceneKit
{
	/// <summary>A GameObject with these components, under parent (or at the root), at a local position.</summary>
	public static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>A UI button whose onClick is wired in the scene, as a persistent listener is.</summary>
	public static Button MakeButton(Transform canvas, string name, UnityAction onClick)
	{
		Button button = Make(name, canvas, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	public static GameObject MakeCamera(Vector3 position)
	{
		GameObject cam = Make("Main Camera", null, position, typeof(Camera));
		cam.tag = "MainCamera";
		return cam;
	}

	public static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z); }
	public static string C(Color c) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", c.r, c.g, c.b, c.a); }
}

/// <summary>The falling-ball scene: the ball drops, a hold pops bubbles near it, obstacles kill it unless it is bigger.</summary>
public static class FallingBallScene
{
	/// <summary>The player saw the ball burst (GameManager.OnGameOver) and it has not run again since (the continue offer is up).</summary>
	public static bool gameOver;

	public static void Build()
	{
		gameOver = false;
		EngineHost.LoadScene("FallingBall", () =>
		{
			SceneKit.MakeCamera(new Vector3(0, -12, -30));
			GameManager gm = SceneKit.Make("GameManager", null, Vector3.zero, typeof(GameManager)).GetComponent<GameManager>();
			SceneKit.Make("LevelManager", null, Vector3.zero, typeof(LevelManager)).GetComponent<LevelManager>().buildScenePrefabs = false;
			SceneKit.Make("PointsManager", null, Vector3.zero, typeof(PointsManager));
			SceneKit.Make("BoardManager", null, Vector3.zero, typeof(BoardManager)).GetComponent<BoardManager>().boards = new BoardAnim[Enum.GetNames(typeof(BoardManager.Board)).Length];
			SceneKit.Make("SfxManager", null, Vector3.zero, typeof(AudioSource), typeof(FallingBallSfxManager)).GetComponent<FallingBallSfxManager>().clips =
				Enum.GetNames(typeof(FallingBallSfxManager.ClipType)).Select(n => new AudioClip { name = n }).ToArray();
			Transform particles = SceneKit.Make("GameOverParticles", null, Vector3.zero, typeof(FallingBallGameOverParticleManager)).transform;
			for (int i = 0; i < 3; i++) SceneKit.Make("GameOverParticle", particles, Vector3.zero, typeof(GameOverParticle), typeof(ParticleSystem)).SetActive(false);
			FallingBallColorManager colors = SceneKit.Make("ColorManager", null, Vector3.zero, typeof(FallingBallColorManager)).GetComponent<FallingBallColorManager>();
			colors.bgGradientMaterial = new Material(Shader.Find("Custom/Gradient"));
			colors.colors = new[]
			{
				new FallingBallColorManager.ColorSettings { gradientUp = new Color(0.4f, 0.7f, 1f), gradientDown = new Color(0.1f, 0.2f, 0.5f) },
				new FallingBallColorManager.ColorSettings { gradientUp = new Color(1f, 0.7f, 0.4f), gradientDown = new Color(0.5f, 0.2f, 0.1f) },
			};
			Transform canvas = SceneKit.Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
			GameObject play = SceneKit.MakeButton(canvas, "play", () => GameManager.Instance.RunGame()).gameObject;
			GameObject next = SceneKit.MakeButton(canvas, "continue", () => GameManager.Instance.ContinueGame()).gameObject;
			next.SetActive(false);

			GameObject ball = SceneKit.Make("Ball", null, Vector3.zero, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(FallingBall));
			ball.GetComponent<Rigidbody2D>().isKinematic = true;
			SceneKit.Make("Trail", ball.transform, Vector3.zero, typeof(TrailRenderer)).GetComponent<TrailRenderer>().enabled = false;

			Transform bubbles = SceneKit.Make("Bubbles", null, Vector3.zero).transform;
			foreach (Vector3 p in new[] { new Vector3(0, -3), new Vector3(-1.2f, -4.5f), new Vector3(1.2f, -5.5f), new Vector3(0, -7), new Vector3(6, -5) }) Bubble(bubbles, p);
			// two bubbles that movers carry round a triangle at the side
			FallingBallMove move = SceneKit.Make("Movers", null, Vector3.zero, typeof(FallingBallMove)).GetComponent<FallingBallMove>();
			move.moveType = FallingBallMove.MoveType.loop;
			move.speed = 3;
			move.pathPoints = new[] { new Vector3(-6, -8), new Vector3(-8, -12), new Vector3(-4, -12) }.Select(p => SceneKit.Make("PathPoint", move.transform, p).transform).ToArray();
			move.transToMove = new[] { Bubble(move.transform, new Vector3(-6, -8)).transform, Bubble(move.transform, new Vector3(-8, -12)).transform };
			move.moveToPointIndex = new[] { 1, 2 };

			Powerup("Powerup bigger", FallingBallPowerup.Type.bigger, -10, 8, 4, 1.5f);
			Obstacle("Obstacle", -14);
			Powerup("Powerup triple", FallingBallPowerup.Type.triple, -20, 0, 11.6f, 24);
			BoxCollider2D levelWin = SceneKit.Make("LevelWin", null, new Vector3(0, -28), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			levelWin.isTrigger = true;
			levelWin.size = new Vector2(30, 1);
			SceneKit.Make("Parallax", null, new Vector3(0, 0, 20), typeof(FallingBallParallax)).GetComponent<FallingBallParallax>().posY1 = -20;

			// the menus: play hides once the ball drops, continue is offered after a game over
			gm.OnGameOver += () => { gameOver = true; next.SetActive(true); };
			gm.OnGameRun += () => { gameOver = false; play.SetActive(false); next.SetActive(false); };
		});
	}

	/// <summary>A bubble: child 1 the main mesh, child 2 the marked one (shown while the ball is near).</summary>
	private static GameObject Bubble(Transform parent, Vector3 position)
	{
		GameObject bubble = SceneKit.Make("Bubble", parent, position, typeof(CircleCollider2D), typeof(FallingBallBubble));
		bubble.GetComponent<CircleCollider2D>().isTrigger = true;
		foreach (string part in new[] { "Shadow", "Main", "Marked" }) SceneKit.Make(part, bubble.transform, Vector3.zero, typeof(MeshRenderer));
		return bubble;
	}

	/// <summary>A powerup sliding across at speed between -maxX and maxX (child 0 turns); the ball takes it by touching it.</summary>
	private static void Powerup(string name, FallingBallPowerup.Type type, float y, float speed, float maxX, float width)
	{
		GameObject go = SceneKit.Make(name, null, new Vector3(0, y), typeof(BoxCollider2D), typeof(FallingBallPowerup));
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, 1);
		FallingBallPowerup powerup = go.GetComponent<FallingBallPowerup>();
		powerup.type = type;
		powerup.startSpeed = speed;
		powerup.maxPosX = maxX;
		SceneKit.Make("Icon", go.transform, Vector3.zero, typeof(MeshRenderer));
	}

	/// <summary>A still 3D bar across the way (child 0 the turning mesh, child 1 the trail).</summary>
	private static void Obstacle(string name, float y)
	{
		GameObject go = SceneKit.Make(name, null, new Vector3(0, y), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(FallingBallObstacle));
		go.GetComponent<BoxCollider2D>().size = new Vector2(24, 1);
		FallingBallObstacle obstacle = go.GetComponent<FallingBallObstacle>();
		obstacle.version3D = true;
		obstacle.startSpeed = 0;
		SceneKit.Make("Mesh", go.transform, Vector3.zero, typeof(MeshRenderer));
		SceneKit.Make("Trail", go.transform, Vector3.zero);
	}

	public static void PrintState()
	{
		GameManager gm = GameManager.Instance;
		Console.WriteLine("running {0}, game over {1}, win {2}", gm.gameIsRunning, gameOver, gm.gameWin);
		foreach (FallingBall b in gm.balls)
			Console.WriteLine("ball {0}: {1} at {2}, scale {3:0.00}, bigger {4}", b.name, b.gameObject.activeSelf ? "shown" : "hidden", SceneKit.V(b.transform.position), b.transform.localScale.x, b.bigger);
		Console.WriteLine("balls in game {0}, points {1}", gm.balls.Count(b => b.IsInGame()), PointsManager.Instance.points);
		Console.WriteLine("bubbles left {0}, obstacles left {1}, powerups left {2}", UnityEngine.Object.FindObjectsOfType<FallingBallBubble>().Length,
			UnityEngine.Object.FindObjectsOfType<FallingBallObstacle>().Length, UnityEngine.Object.FindObjectsOfType<FallingBallPowerup>().Length);
		Console.WriteLine("movers at " + string.Join(" ", UnityEngine.Object.FindObjectOfType<FallingBallMove>().transToMove.Select(t => SceneKit.V(t.position))));
	}
}

/// <summary>The bricks scene: a tap on a brick marks it as a bomb (red), key E blows it up.</summary>
public static class BricksScene
{
	public static readonly List<Brick> bricks = new List<Brick>();

	/// <summary>A wall of 3x2 bricks in front of the camera at (0,0,-10); the screen centre (540, 960) hits "Brick 2" at the origin.</summary>
	public static void Build()
	{
		bricks.Clear();
		EngineHost.LoadScene("Bricks", () =>
		{
			SceneKit.MakeCamera(new Vector3(0, 0, -10));
			SceneKit.Make("InputManager", null, Vector3.zero, typeof(InputManager));
			for (int i = 0; i < 6; i++)
			{
				GameObject go = SceneKit.Make("Brick " + (i + 1), null, new Vector3((i % 3 - 1) * 1.05f, i / 3 * 1.05f), typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(Brick));
				go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { color = Color.gray };
				bricks.Add(go.GetComponent<Brick>());
			}
		});
	}

	public static void PrintState()
	{
		foreach (Brick b in bricks)
			Console.WriteLine("{0}: {1}, bomb {2}, colour {3}, at {4}, velocity {5}", b.name, b.gameObject.activeSelf ? "active" : "gone", b.bomb,
				SceneKit.C(b.GetComponent<Renderer>().sharedMaterial.color), SceneKit.V(b.transform.position), SceneKit.V(b.GetComponent<Rigidbody>().velocity));
	}
}

/// <summary>The shader scene: a "CustomMobile/Universal" material set up by UniversalShaderUtility's feature manager.</summary>
public static class ShaderScene
{
	public static Material material;

	/// <summary>The utility's own (internal) feature manager.</summary>
	public static UniversalShaderUtility.ShaderFeatureManager Manager
	{
		get { return UniversalShaderUtility.FeatureManager; }
	}

	/// <summary>Fade blending, Blinn-Phong, a custom colour, texture, normal map and cube reflection, LOD limit 300.</summary>
	public static void Build()
	{
		EngineHost.LoadScene("Shader", () =>
		{
			material = new Material(Shader.Find("CustomMobile/Universal"));
			material.SetFloat("_FeatureMask", (float)(UniversalShaderUtility.FeatureFlags.Color | UniversalShaderUtility.FeatureFlags.MainTexture
				| UniversalShaderUtility.FeatureFlags.NormalMap | UniversalShaderUtility.FeatureFlags.CubeReflection));
			material.SetFloat("_BlendMode", (float)UniversalShaderUtility.BlendMode.Fade);
			material.SetFloat("_LightMode", (float)UniversalShaderUtility.LightingMode.BlinnPhong);
			material.SetFloat("_ColorMode", (float)UniversalShaderUtility.ColorMode.Custom);
			material.SetFloat("_ReflMode", (float)UniversalShaderUtility.ReflectionSource.Cubemap);
			material.SetFloat("_LodLimit", 300);
			material.SetColor("_Color", new Color(1f, 0.5f, 0.2f));
			foreach (string t in new[] { "_MainTex", "_BumpMap", "_Cube" }) material.SetTexture(t, new Texture2D(4, 4) { name = t });
			SceneKit.Make("Model", null, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = material;
		});
		SetLod((int)material.GetFloat("_LodLimit"));
	}

	/// <summary>Sets the material's LOD limit and lets the utility read the features, optimise to it and set the keywords.</summary>
	public static void SetLod(int lod)
	{
		material.SetFloat("_LodLimit", lod);
		Manager.UpdateMaterialInstance(material);
		Manager.SetAllKeywords();
	}

	public static void PrintState()
	{
		UniversalShaderUtility.ShaderFeatureManager m = Manager;
		Console.WriteLine("materials on the universal shader {0}, LOD limit {1}, max current LOD {2}", UniversalShaderUtility.FindAllValidMaterials().Count, material.GetFloat("_LodLimit"), m.MaxCurrentLod);
		foreach (UniversalShaderUtility.FeatureName f in Enum.GetValues(typeof(UniversalShaderUtility.FeatureName)))
			if (f != UniversalShaderUtility.FeatureName.None) Console.WriteLine("  {0}: enabled {1}, used {2}", f, m.IsFeatureEnabled(f), m.IsFeatureUsed(f));
		Console.WriteLine("keywords: " + string.Join(" ", material.shaderKeywords));
		Console.WriteLine("blend: RenderType \"{0}\", src {1}, dst {2}, zwrite {3}, queue {4}", material.GetTag("RenderType", false),
			(UnityEngine.Rendering.BlendMode)material.GetInt("_SrcBlend"), (UnityEngine.Rendering.BlendMode)material.GetInt("_DstBlend"), material.GetInt("_ZWrite"), material.renderQueue);
	}
}
