/*
 * Builds the Park It scene in code the way a scene file would lay it out, then prints the game's
 * state as console lines. Build passes EngineHost.LoadScene a callback. That callback creates the
 * camera, the managers, and the sound and colour settings, then calls BuildCoins, BuildBoards,
 * BuildCars, BuildShop and BuildPlugins in that order. BuildBoards creates the Canvas and the
 * BoardManager and returns the canvas, which the later builders use as a parent. BuildShop
 * registers its page through BoardManager.Instance, and BuildPlugins finds the menu's noads button
 * by its path, so both depend on what BuildBoards made. PrintState reads the managers' singletons,
 * player prefs and the cars and platforms found in the scene.
 */
using System;
using System.Linq;
using Bindings;
using CrossRoad;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Does Unity's part for the Park It scene: builds, as the scene file would, the objects and fields the scripts
/// look up (camera, managers, the car and coin pools, the boards under a Canvas with their buttons wired to the
/// game's methods), and prints what a player sees.
/// </summary>
public static class ParkItScene
{
	/// <summary>
	/// Shop item count, used for the car bodies, the shop's per-item arrays and the ranges
	/// PrintState walks; it matches the ten prices and the last pageMaxID, 10.
	/// </summary>
	public const int ShopItems = 10;

	public static void Build()
	{
		// Everything below runs inside the LoadScene callback, so all these objects exist as part
		// of the loaded scene.
		EngineHost.LoadScene("ParkIt", () =>
		{
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 60, -40);
			cam.AddComponent<Camera>();
			FallingBallCamera camera = cam.AddComponent<FallingBallCamera>();
			// All three camera arrays have five entries in matching order; index 3 is zero in both
			// vectors and has speed 1.
			camera.deltaPos = new[] { new Vector3(0, 70, -50), new Vector3(0, 60, -30), new Vector3(0, 50, -20), Vector3.zero, new Vector3(0, 60, -30) };
			camera.deltaRot = new[] { new Vector3(50, 0, 0), new Vector3(55, 0, 0), new Vector3(60, 0, 0), Vector3.zero, new Vector3(55, 0, 0) };
			camera.stateSpeed = new[] { 2f, 3f, 2f, 1f, 2f };

			Obj("GameManager").AddComponent<GameManager>();
			Obj("LevelManager").AddComponent<LevelManager>();
			Obj("CurrencyManager").AddComponent<CurrencyManager>();
			Obj("PointsManager").AddComponent<PointsManager>();
			Obj("ComboController").AddComponent<ComboController>();
			Obj("BannerController").AddComponent<BannerController>();
			Obj("EventManager").AddComponent<EventManager>();
			Obj("Skidmarks").AddComponent<Skidmarks>();
			Obj("ApplicationPauseHelper").AddComponent<ApplicationPauseHelper>();
			Obj("LocalNotificationBinding").AddComponent<LocalNotificationBinding>();
			Obj("PM").AddComponent<PM>();
			Obj("TapjoyUnity").AddComponent<TapjoyUnityInit>();

			GameObject sfx = Obj("SfxManager");
			sfx.AddComponent<AudioSource>();
			FallingBallSfxManager sfxManager = sfx.AddComponent<FallingBallSfxManager>();
			// One AudioClip per ClipType name, in enum declaration order, so clips[k] carries the
			// name of the k-th ClipType member.
			sfxManager.clips = Enum.GetNames(typeof(FallingBallSfxManager.ClipType)).Select(n => new AudioClip { name = n }).ToArray();

			ExplosionManager explosions = Obj("ExplosionManager").AddComponent<ExplosionManager>();
			// Three explosion objects, each with a ParticleSystem, are parented under the
			// ExplosionManager.
			for (int i = 0; i < 3; i++) Obj("Explosion", explosions.transform).AddComponent<ParticleSystem>();

			FallingBallColorManager colors = Obj("ColorManager").AddComponent<FallingBallColorManager>();
			colors.bgGradientMaterial = new Material(Shader.Find("Gradient"));
			colors.colors = new[] { new FallingBallColorManager.ColorSettings { gradientUp = new Color(0.4f, 0.7f, 1f), gradientDown = new Color(0.9f, 0.9f, 1f) } };

			MultiplayerManager multiplayer = Obj("MultiplayerManager").AddComponent<MultiplayerManager>();
			// The names file is four newline-separated lines.
			multiplayer.namesFile = new TextAsset("Alex\nMaja\nKenji\nLuca");
			Obj("Label", multiplayer.transform).AddComponent<MultiplayerLabel>();

			// Boards must come before cars, shop and plugins: they take the returned canvas, and
			// BuildPlugins finds a button BuildBoards made.
			BuildCoins();
			RectTransform canvas = BuildBoards();
			BuildCars(canvas);
			BuildShop(canvas);
			BuildPlugins(canvas);
		});
	}

	/// <summary>
	/// With no parent the object stays at the root; SetParent with false keeps the local transform
	/// values instead of preserving the world position.
	/// </summary>
	private static GameObject Obj(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Passing typeof(RectTransform) makes the object's transform a RectTransform, which is why the
	/// cast below holds; a null parent leaves it at the root, as the Canvas does.
	/// </summary>
	private static RectTransform Ui(string name, Transform parent, float width = 300, float height = 120)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		var rect = (RectTransform)go.transform;
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	private static Text Label(string name, Transform parent, string text)
	{
		// The label gets Ui's default 300 by 120 size, with white text.
		Text label = Ui(name, parent).gameObject.AddComponent<Text>();
		label.text = text;
		label.color = Color.white;
		return label;
	}

	private static Button Btn(string name, Transform parent, Action onClick)
	{
		RectTransform rect = Ui(name, parent);
		rect.gameObject.AddComponent<Image>();
		Button button = rect.gameObject.AddComponent<Button>();
		// AddListener takes a UnityAction, so the plain Action is wrapped in a lambda that calls
		// it.
		button.onClick.AddListener(() => onClick());
		return button;
	}

	private static GuiRectAnim Panel(string name, Transform parent, GuiRectAnim.AnimDirection direction = GuiRectAnim.AnimDirection.down)
	{
		// Every panel is full-screen, 1080 by 1920, sliding at speed 4; the direction defaults to
		// down, and only the in-game HUD passes up.
		GuiRectAnim panel = Ui(name, parent, 1080, 1920).gameObject.AddComponent<GuiRectAnim>();
		panel.myDirection = direction;
		panel.speed = 4f;
		return panel;
	}

	private static BoardAnim Board(BoardManager manager, BoardManager.Board board, Transform canvas, GuiRectAnim panel, params GuiRectAnim[] controlls)
	{
		// The object name is the enum name plus "Board"; for example, Board.shop gives
		// "shopBoard".
		BoardAnim anim = Obj(board + "Board", canvas).AddComponent<BoardAnim>();
		anim.guiRectAnims = new[] { panel };
		anim.guiImageAnims = new GuiImageAnim[0];
		anim.controllsAnims = controlls;
		// The slot is the Board value cast to int, in the array BuildBoards sized to the number of
		// Board values; a second call with the same Board replaces the earlier BoardAnim.
		manager.boards[(int)board] = anim;
		return anim;
	}

	private static RectTransform BuildBoards()
	{
		RectTransform canvas = Ui("Canvas", null, 1080, 1920);
		canvas.gameObject.AddComponent<Canvas>();
		BoardManager boards = Obj("BoardManager").AddComponent<BoardManager>();
		// One slot per Board value, filled by each Board call below.
		boards.boards = new BoardAnim[Enum.GetValues(typeof(BoardManager.Board)).Length];

		GuiRectAnim loading = Panel("Loading", canvas);
		LoadingTxtAnim loadingText = Label("LoadingText", loading.transform, "Loading").gameObject.AddComponent<LoadingTxtAnim>();
		loadingText.txt = "Loading";
		loadingText.suffixes = new[] { ".", "..", "..." };
		Board(boards, BoardManager.Board.loadingScreen, canvas, loading);

		GuiRectAnim menu = Panel("MainMenu", canvas);
		GuiRectAnim menuButtons = Panel("MainMenuButtons", menu.transform);
		Btn("play", menuButtons.transform, () => GameManager.Instance.RunGame());
		Label("TapToPlay", menu.transform, "TAP TO PLAY").gameObject.AddComponent<TapToPlayAnim>();
		Btn("shop", menuButtons.transform, () => ShopManager.Instance.Show());
		Btn("noads", menuButtons.transform, () => PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.noAds));
		Btn("rate", menuButtons.transform, () => PluginsBinding.Instance.OpenRateMe());
		// The menu buttons panel is passed as the board's controls, separate from the menu panel
		// itself.
		Board(boards, BoardManager.Board.mainMenu, canvas, menu, menuButtons);

		GuiRectAnim hud = Panel("Game", canvas, GuiRectAnim.AnimDirection.up);
		Label("Coins", hud.transform, "0").gameObject.AddComponent<CoinsDisplay>();
		Board(boards, BoardManager.Board.startMenu, canvas, hud);

		GuiRectAnim popup = Panel("ContinuePopup", canvas);
		Btn("continue", popup.transform, () => ContinueGameController.Instance.ButtonContinue());
		Btn("skip", popup.transform, () => ContinueGameController.Instance.ButtonSkip());
		RectTransform dimmer = Ui("Dimmer", canvas, 1080, 1920);
		dimmer.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
		// The dimmer is a sibling under the canvas, not a child of the popup; its GuiImageAnim
		// replaces the empty array Board set.
		Board(boards, BoardManager.Board.continueGamePopup, canvas, popup).guiImageAnims = new[] { dimmer.gameObject.AddComponent<GuiImageAnim>() };
		Obj("ContinueGameController").AddComponent<ContinueGameController>();

		GuiRectAnim waiting = Panel("WaitForPM", canvas);
		Label("Waiting", waiting.transform, "Please wait...");
		// Only this board sets dontHideOther.
		Board(boards, BoardManager.Board.waitForPM, canvas, waiting).dontHideOther = true;

		GuiRectAnim result = Panel("ResultScreen", canvas);
		ResultScreenController resultController = Obj("ResultScreenController").AddComponent<ResultScreenController>();
		ResultScreenAnim resultAnim = resultController.gameObject.AddComponent<ResultScreenAnim>();
		resultAnim.coinsTxt = Label("ResultCoins", result.transform, "0");
		resultAnim.scoreTxt = Label("ResultScore", result.transform, "0");
		resultAnim.coinsTrans = new[] { resultAnim.coinsTxt.transform };
		resultAnim.scoreTrans = new[] { resultAnim.scoreTxt.transform };
		// The scale curve goes 1, up to 1.2 at half time, back to 1 at the end; the loop curve
		// below rises from 1 to 1.1 by 0.33.
		resultAnim.scaleUpAnim = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
		resultAnim.scaleUpLoopAnim = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.33f, 1.1f));
		resultAnim.resultScreenParticles = Obj("ResultParticles", result.transform).AddComponent<ResultPageParticleController>();
		Obj("Confetti", resultAnim.resultScreenParticles.transform).AddComponent<ParticleSystem>();
		resultAnim.bestScoreAnim = Panel("BestScore", result.transform);
		Label("BestScoreText", resultAnim.bestScoreAnim.transform, "NEW BEST SCORE!");
		// The next button gets its own GuiRectAnim, so the player's Click treats it as off screen
		// while that anim is not shown.
		resultAnim.hideResultScreenButton = Btn("next", result.transform, () => ResultScreenController.Instance.ButtonNext()).gameObject.AddComponent<GuiRectAnim>();
		GuiRectAnim doubleCoins = Btn("doublecoins", result.transform, () => ResultScreenController.Instance.ButtonDoubleCoins()).gameObject.AddComponent<GuiRectAnim>();
		// The chained assignment sets both flags to true.
		doubleCoins.hideImmediatelyAtAwake = doubleCoins.disableObjectOnHide = true;
		Btn("resultshop", result.transform, () => ShopManager.Instance.Show());
		Board(boards, BoardManager.Board.resultScreen, canvas, result);
		resultController.resultScreenAnim = resultAnim;
		resultController.showDoubleCoinsObject = doubleCoins;

		GuiRectAnim bonus = Panel("DailyBonus", canvas);
		bonus.hideImmediatelyAtAwake = bonus.disableObjectOnHide = true;
		Label("DailyBonusText", bonus.transform, "DAILY BONUS");
		Btn("claim", bonus.transform, () => DailyBonusManager.Instance.ClaimBonus());
		// The daily bonus popup is not registered as a board; PrintState checks its active flag
		// separately.
		Obj("DailyBonusManager").AddComponent<DailyBonusManager>().popup = bonus;

		RectTransform nearMissText = Ui("NearMiss", canvas, 600, 200);
		NearMissTxtAnim nearMissAnim = nearMissText.gameObject.AddComponent<NearMissTxtAnim>();
		nearMissAnim.scale0 = Vector3.one * 0.5f;
		nearMissAnim.scale1 = Vector3.one;
		nearMissAnim.scale2 = Vector3.one * 1.2f;
		Ui("NearMissImage", nearMissText).gameObject.AddComponent<Image>();
		Label("NearMissText", nearMissText, "NEAR MISS!");
		NearMissAnimManager nearMiss = Obj("NearMissAnimManager").AddComponent<NearMissAnimManager>();
		// The near-miss text object is passed as the manager's firstObject.
		nearMiss.firstObject = nearMissText.gameObject;
		return canvas;
	}

	private static void BuildCoins()
	{
		CoinsController coins = Obj("CoinsController").AddComponent<CoinsController>();
		GameObject coin = Obj("Coin", coins.transform);
		// The collider is a trigger sphere; the next line fetches the same SphereCollider to set
		// its radius to 1.5.
		coin.AddComponent<SphereCollider>().isTrigger = true;
		coin.GetComponent<SphereCollider>().radius = 1.5f;
		coin.AddComponent<Coin>().rotSpeed = new Vector3(0, 180, 0);
		GameObject fbx = Obj("Fbx", coin.transform);
		Material white = new Material(Shader.Find("Unlit")) { name = "CoinWhite" };
		// Two coin sizes, each a MeshRenderer with a child renderer sharing the one CoinWhite
		// material instance.
		foreach (string size in new[] { "x1", "x10" })
		{
			MeshRenderer mesh = Obj(size, fbx.transform).AddComponent<MeshRenderer>();
			Obj(size + "White", mesh.transform).AddComponent<MeshRenderer>().sharedMaterial = white;
		}
		Obj("Txt", coin.transform).AddComponent<TextMesh>().color = Color.yellow;
		// The coin built here is passed to CoinsController as firstCoinObject.
		coins.firstCoinObject = coin;
	}

	private static void BuildCars(Transform canvas)
	{
		CarsCannon cannon = Obj("CarsCannon").AddComponent<CarsCannon>();
		cannon.buforLength = 50;
		GameObject car = Obj("Car", cannon.transform);
		CapsuleCollider capsule = car.AddComponent<CapsuleCollider>();
		// CapsuleCollider.direction 2 is the Z axis, the car's length.
		capsule.direction = 2;
		car.AddComponent<Rigidbody>().isKinematic = true;
		Car carScript = car.AddComponent<Car>();
		carScript.stopLightOn = Color.red;
		carScript.stopLightOff = new Color(0.3f, 0, 0);
		carScript.carParent = Obj("CarParent", car.transform).transform;
		carScript.body = Obj("Body", carScript.carParent).transform;
		// The body is turned -90 degrees about Y.
		carScript.body.localRotation = Quaternion.Euler(0, -90, 0);
		Material paint = new Material(Shader.Find("Standard")) { name = "CarBody" };
		Material stoplight = new Material(Shader.Find("Standard")) { name = "CarStoplight" };
		// One CarBody per shop item, all under the same body transform and sharing the paint and
		// stoplight materials in that order.
		for (int i = 0; i < ShopItems; i++)
		{
			CarBody body = Obj("CarBody" + i, carScript.body).AddComponent<CarBody>();
			body.bodyTrans = Obj("Mesh", body.transform).transform;
			body.bodyTrans.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { paint, stoplight };
			body.wheelsTrans = new Transform[4];
			for (int w = 0; w < 4; w++)
			{
				body.wheelsTrans[w] = Obj("Wheel" + w, body.transform).transform;
				// Wheels 0 and 1 sit at x -1.4 and wheels 2 and 3 at x 1.4; even-numbered wheels
				// sit at z -0.9 and odd ones at z 0.9.
				body.wheelsTrans[w].localPosition = new Vector3(w < 2 ? -1.4f : 1.4f, 0, w % 2 == 0 ? -0.9f : 0.9f);
			}
			body.capsuleColliderRadius = 1f;
			// Item 0 is 4 units long and item 9 is 4.9.
			body.capsuleColliderHeight = 4f + i * 0.1f;
			// Gives items 0-3 multiplier 1, 4-6 multiplier 2, 7-8 multiplier 3 and 9 multiplier 5,
			// matching the shop's page ranges and pageMultiplier.
			body.myCoinMultiplier = i < 4 ? 1 : i < 7 ? 2 : i < 9 ? 3 : 5;
			body.glowObject = Obj("Glow", body.transform);
		}
		cannon.firstCarObject = car;
		GuiRectAnim wow = Panel("WowText", canvas);
		wow.hideImmediatelyAtAwake = wow.disableObjectOnHide = true;
		cannon.wowTxtAnim = wow;
		// The wow label starts with empty text.
		cannon.wowTxtText = Label("WowTxt", wow.transform, "");
	}

	private static void BuildShop(Transform canvas)
	{
		// The shop page is registered with the manager BuildBoards created, reached through its
		// singleton.
		BoardManager boards = BoardManager.Instance;
		GuiRectAnim page = Panel("Shop", canvas);
		ShopManager shop = Obj("ShopManager").AddComponent<ShopManager>();
		// One price per item id; item 0 costs 0.
		shop.carsPrices = new[] { 0, 100, 100, 150, 250, 250, 300, 500, 600, 1000 };
		shop.pageMinID = new[] { 0, 4, 7, 9 };
		// Pages cover item ids from pageMinID up to, but not including, pageMaxID: page 0 holds
		// 0-3, page 1 holds 4-6, page 2 holds 7-8 and page 3 holds 9.
		shop.pageMaxID = new[] { 4, 7, 9, 10 };
		shop.pageMultiplier = new[] { 1, 2, 3, 5 };
		shop.pageUnlockRandomPrice = new[] { 100, 250, 500, 1000 };
		// Equals -1/3240, about -0.000309.
		shop.sliderMoveFactor = -1f / 1080f / 3f;
		shop.enabledFieldColor = Color.green;
		shop.disabledFieldColor = Color.gray;
		shop.lotteryBlinkFieldColor = Color.yellow;
		shop.lotteryBlinkItemColor = Color.white;
		shop.lotteryTimes = new AnimationCurve(new Keyframe(0, 0.05f), new Keyframe(1, 0.3f));
		// Slider stops at x 0, -1080, -2160 and -3240, one per page; the slider is 4320 wide, four
		// 1080-wide pages, inside a 1080-wide frame.
		shop.sliderTransPoss = Enumerable.Range(0, 4).Select(i => new Vector3(-1080 * i, 0, 0)).ToArray();
		shop.sliderTrans = Ui("Slider", Ui("ShopSlider", canvas, 1080, 600), 4320, 600);
		shop.sliderItemsInOrderID = new Transform[ShopItems];
		shop.shopItemSprites = new Sprite[ShopItems];
		for (int p = 0; p < 4; p++)
		{
			RectTransform pageRect = Ui("Page" + p, shop.sliderTrans, 1080, 600);
			for (int i = shop.pageMinID[p]; i < shop.pageMaxID[p]; i++)
			{
				RectTransform item = Ui("item" + i, pageRect, 250, 250);
				// ItemClick gives each button its own copy of i; a lambda written here would
				// capture the single loop variable.
				item.gameObject.AddComponent<Button>().onClick.AddListener(ItemClick(i));
				Ui("Bg", item).gameObject.AddComponent<Image>();
				Ui("Item", item).gameObject.AddComponent<Image>();
				RectTransform switchRect = Ui("Switch", item, 100, 50);
				switchRect.gameObject.AddComponent<Image>();
				Ui("Handle", switchRect, 50, 50).gameObject.AddComponent<Image>();
				GuiSwitch toggle = switchRect.gameObject.AddComponent<GuiSwitch>();
				toggle.switchOnBgColor = Color.green;
				toggle.switchOffBgColor = Color.gray;
				// The chained assignments give both handle colours, both sizes and both scales the
				// same value.
				toggle.switchOnHandleColor = toggle.switchOffHandleColor = Color.white;
				toggle.disablePos = new Vector2(-25, 0);
				toggle.enablePos = new Vector2(25, 0);
				toggle.size0 = toggle.size1 = new Vector2(50, 50);
				toggle.transScale0 = toggle.transScale1 = Vector3.one;
				// A flat curve at 1, so the switch does not scale while animating.
				toggle.animScaleFactor = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
				// Items are stored by item id, not by page position.
				shop.sliderItemsInOrderID[i] = item;
				shop.shopItemSprites[i] = new Sprite { name = "Car" + i };
			}
		}
		// Four page indicators, one per page, all under the shop page.
		shop.pageIndicators = Enumerable.Range(0, 4).Select(i => Ui("PageIndicator" + i, page.transform).gameObject).ToArray();
		shop.pageLabelTxt = Label("PageLabel", page.transform, "");
		shop.pageMultiplierTxt = Label("PageMultiplier", page.transform, "");
		GuiRectAnim controlls = Panel("ShopButtons", page.transform);
		shop.buyRandomButton = Btn("buyrandom", controlls.transform, () => ShopManager.Instance.ButtonBuyRandom());
		// Unlock-random's price, shadow, label, coin image and shine are all children of this one
		// button.
		shop.buyRandomButton.gameObject.AddComponent<ScaleAnim>();
		shop.unlockRandomButtonObject = shop.buyRandomButton.gameObject;
		shop.pageUnlockRandomButtonTxt = Label("Price", shop.buyRandomButton.transform, "");
		shop.pageUnlockRandomShadowButtonTxt = Label("PriceShadow", shop.buyRandomButton.transform, "");
		shop.pageUnlockRandomButtonLabelTxt = Label("UnlockRandom", shop.buyRandomButton.transform, "UNLOCK RANDOM");
		shop.pageUnlockRandomCoinImage = Ui("CoinImage", shop.buyRandomButton.transform).gameObject.AddComponent<Image>();
		shop.buyRandomButtonShine = Ui("Shine", shop.buyRandomButton.transform).gameObject;
		Button video = Btn("coinsvideo", controlls.transform, () => ShopManager.Instance.ButtonWatchAd());
		shop.videoForCoinsButtonShine = Ui("Shine", video.transform).gameObject;
		Btn("back", controlls.transform, () => ShopManager.Instance.ButtonSliderBack());
		shop.shopButtonTexts = new[] { Label("ShopCount", page.transform, "") };
		// The button panel is passed as the shop board's controls.
		Board(boards, BoardManager.Board.shop, canvas, page, controlls);
	}

	/// <summary>
	/// Returns a listener bound to the given item id.
	/// </summary>
	private static UnityEngine.Events.UnityAction ItemClick(int item) { return () => ShopManager.Instance.Button_ItemOnSlider(item); }

	private static void BuildPlugins(Transform canvas)
	{
		PluginsBinding plugins = Obj("PluginsBinding").AddComponent<PluginsBinding>();
		plugins.editorEndGameAdTest = Obj("EditorEndGameAdTest", plugins.transform);
		plugins.debugObject = Obj("Debug", plugins.transform);
		// The restore button sits directly on the canvas, outside any board panel.
		Button restore = Btn("restore", canvas, () => PluginsBinding.Instance.RestoreInapps());
		plugins.restorePurchaseButtonObject = restore.gameObject;
		plugins.restorePurchaseButtonTxt = Label("RestoreText", restore.transform, "RESTORE PURCHASES");
		// The restore button is listed among the objects disabled in review.
		plugins.objectToDisableInReview = new[] { restore.gameObject };
		plugins.priceTexts = new[] { Label("NoAdsPrice", canvas, "") };
		plugins.priceTexts2 = new Text[1];
		plugins.priceTexts3 = new Text[1];
		// The path must match the names given in BuildBoards; Transform.Find returns null on a
		// mismatch and .gameObject then throws.
		plugins.noAdsObjectsToDisableAfterRemovingAds = new[] { canvas.Find("MainMenu/MainMenuButtons/noads").gameObject };
	}

	public static void PrintState()
	{
		// The daily bonus suffix appears only while its popup object is active.
		Console.WriteLine("board: " + BoardManager.Instance.CurrentBoard + (DailyBonusManager.Instance.popup.gameObject.activeSelf ? " + daily bonus popup" : ""));
		GameManager game = GameManager.Instance;
		// A win is reported before running; a running game shows whether it is moving to the next
		// platform.
		string run = game.gameWin ? "won" : game.gameIsRunning ? (game.transitionToAnotherPlatform ? "running (moving to next platform)" : "running") : "not running";
		Console.WriteLine("level " + LevelManager.currentLevelID + ", platform " + LevelManager.currentLevelChunkID + ", game " + run + ", input " + (CarsCannon.Instance.allowInput ? "on" : "off"));
		CurrencyManager money = CurrencyManager.Instance;
		Console.WriteLine("coins " + money.coinsValue + " (this run " + money.currentCoins + "), near misses " + money.currentMisses + ", score " + PointsManager.Instance.points + ", best " + PlayerPrefs.GetInt("BestScore", 0) + ", combo " + ComboController.Instance.combo);
		// One search for all cars, reused by the platform and car counts below.
		Car[] cars = UnityEngine.Object.FindObjectsOfType<Car>();
		ScenePrefabsManager level = UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>();
		if (level != null)
		{
			// A parking place counts as parked when some car waiting for exit sits within 0.1
			// units of it; the counts are indexed by platform order.
			string platforms = string.Join(", ", level.levelPlatforms.Select((p, i) => "#" + i + " " +
				p.parking.currentParkingPlacesTrans.Count(place => cars.Any(c => c.waitForExit && Vector3.Distance(c.transform.position, place.position) < 0.1f)) + "/" + p.parking.myParkingSize + " parked" +
				", trains " + p.trains1.Count(t => t.enabledTrain)));
			Console.WriteLine("platforms: " + platforms);
		}
		// Queued body names are taken from the first active CarBody under each queued car, then
		// made distinct and sorted, so two queued cars with the same body print one name.
		Console.WriteLine("cars: " + cars.Count(c => c.enabled && CarsCannon.Instance.IsInQueueOrQueueIsFull(c)) + " queued, " + cars.Count(c => c.used && c.enabled) + " driving, " + cars.Count(c => c.waitForExit) + " parked; queued bodies " + string.Join(",", cars.Where(c => c.enabled && CarsCannon.Instance.IsInQueueOrQueueIsFull(c)).Select(c => c.body.GetComponentInChildren<CarBody>().name).Distinct().OrderBy(n => n)));
		ShopManager shop = ShopManager.Instance;
		// Switched-on state reads the obscured pref "sis" plus the item id, defaulting to 1 for
		// item 0 and 0 for the rest, so on fresh prefs only item 0 shows as on; page details are
		// added only while the shop board is current.
		Console.WriteLine("shop: unlocked " + string.Join(",", Enumerable.Range(0, ShopItems).Where(shop.IsUnlocked)) + "; switched on " + string.Join(",", Enumerable.Range(0, ShopItems).Where(i => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("sis" + i, i == 0 ? 1 : 0) == 1)) + (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.shop) ? "; page " + shop.pageLabelTxt.text + " " + shop.pageMultiplierTxt.text + ", random " + shop.pageUnlockRandomButtonTxt.text : ""));
		AudioSource audio = FallingBallSfxManager.Instance.GetComponent<AudioSource>();
		// With no clip played yet, the name prints as "-".
		Console.WriteLine("last sound: " + (audio.lastClipName ?? "-") + " pitch " + audio.lastPitch.ToString("0.000") + "; vibrations " + Handheld.vibrateCount + "; skidmarks " + Skidmarks.Instance.Count);
		// Notification times print as year-month-day hours:minutes, joined by " | ".
		Console.WriteLine("plugin: banner " + (PluginManager.BannerShown ? "shown" : "hidden") + ", no ads " + PluginsBinding.Instance.noAds + ", interstitials " + PluginManager.InterstitialsShown.Count + ", price " + PluginsBinding.Instance.priceTexts[0].text + ", last popup " + (PluginManager.LastPopup ?? "-") + ", notifications " + string.Join(" | ", PluginManager.ScheduledNotifications.Select(n => n.when.ToString("yyyy-MM-dd HH:mm"))));
		// The remote values are read from ParametersFromConfig's static fields.
		Console.WriteLine("remote: end-game ad every " + ParametersFromConfig.END_GAME_AD_INTERVAL + " games after " + ParametersFromConfig.END_GAME_AD_FREE_GAMES + " free, notification \"" + ParametersFromConfig.NOTIFICATION_MESSAGE + "\"");
	}
}
