/*
 * Plays each Park It feature end to end from a fresh load. The Game helpers reach a state (menu,
 * running game, platform 1, a crash), then the test asserts on the singletons, boards and scene
 * objects the game exposes. Tests depend on the helpers' fixed timings, such as the 1.4-second
 * wait before the menu, and on the 100 coins from the claimed daily bonus. Plugin outcomes
 * (videos, purchases, popups, notifications, settings) are steered by script lines such as "video
 * none" and read back from PluginManager.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Board = BoardManager.Board;

/// <summary>One test per Park It job, played from the example's start.</summary>
public class ParkItJobs
{
	[Fact]
	public void Start_ShowsLoadingThenMenuWithDailyBonus_OverALevelOfFourPlatformsWithCoinsAndQueue()
	{
		Player.Load("parkit");
		Game.Run("wait 0.1");
		// At 0.1 s the loading board is still shown. By 1.4 s in total the main menu is up, with
		// the bonus popup and shooting still locked.
		Assert.True(BoardManager.Instance.boards[(int)Board.loadingScreen].isShown);
		Game.Run("wait 1.3");
		Assert.Equal(Board.mainMenu, Game.Board);
		Assert.True(DailyBonusManager.Instance.popup.gameObject.activeSelf);
		Assert.False(CarsCannon.Instance.allowInput);
		ScenePrefabsManager level = UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>();
		Assert.Equal(4, level.levelPlatforms.Length);
		// Only the fourth platform reports itself as the last chunk.
		Assert.Equal(new[] { false, false, false, true }, level.levelPlatforms.Select(p => p.IsLastChunk()));
		// Each platform's car spawn sits within 0.01 units of the end of the previous platform's
		// outgoing road, so the roads chain into one track.
		for (int i = 1; i < 4; i++)
			Assert.True(Vector3.Distance(Game.Platform(i - 1).roadOut.Find("End").position, Game.Platform(i).carSpawnPoint.position) < 0.01f);
		Coin[] coins = UnityEngine.Object.FindObjectsOfType<Coin>();
		Assert.NotEmpty(coins);
		// Coins are placed only on chunks 0 and 1.
		Assert.All(coins, c => Assert.InRange(c.chunkID, 0, 1));
		Transform spawn = Game.Platform(0).carSpawnPoint;
		// Ten cars wait in the queue, and one of them stands exactly on platform 0's spawn point.
		Assert.Equal(10, Game.Queued.Length);
		Assert.Contains(Game.Queued, c => Vector3.Distance(c.transform.position, spawn.position) < 0.01f);
	}

	[Fact]
	public void Tap_ShootsQueuedCarIntoItsParkingPlace()
	{
		Game.Play();
		Assert.Equal(Board.startMenu, Game.Board);
		Parking parking = Game.Platform(0).parking;
		// The target is read before the tap, because the shot moves the parking on to its next
		// place.
		Transform place = parking.GetTargetParkingPlaceTrans();
		Game.Run("tap");
		Assert.Equal("shootCar", FallingBallSfxManager.Instance.GetComponent<AudioSource>().lastClipName);
		// One shot plays the shootCar clip and vibrates once.
		Assert.Equal(1, Handheld.vibrateCount);
		Game.Run("wait 2");
		// After two seconds exactly one car waits for exit, on the place read before the shot, and
		// it has left skid marks.
		Car car = Assert.Single(Game.Cars, c => c.waitForExit);
		Assert.True(Vector3.Distance(place.position, car.transform.position) < 0.01f);
		Assert.True(Skidmarks.Instance.Count > 0);
		Assert.Same(parking.currentParkingPlacesTrans[1], parking.GetTargetParkingPlaceTrans());
		// A fill of 0.25 gives ten places (see the parking rules tests), so the tap and the 0.2 s
		// hold shoot more cars: three are used in all.
		parking.InitParking(0.25f);
		Game.Run("tap", "hold 0.2");
		Assert.Equal(3, Game.Cars.Count(c => c.used));
	}

	[Fact]
	public void LastPlaceFilled_ShowsWowAndFireworks_CarsMoveToNextPlatformQueue()
	{
		Game.Play();
		// Platform 0 has two places, so a 0.3 s hold fills it with two shots. The combo reaches 2
		// and input locks.
		Game.Run("hold 0.3");
		Assert.Equal(2, ComboController.Instance.combo);
		Assert.False(CarsCannon.Instance.allowInput);
		Car[] parked = Game.Cars.Where(c => c.used).ToArray();
		Assert.Equal(2, parked.Length);
		// Within three seconds the level moves to chunk 1. A praise text shows, and at least one
		// firework on platform 0 is active.
		Assert.True(Game.Until(() => LevelManager.currentLevelChunkID == 1, 3));
		Assert.Contains(CarsCannon.Instance.wowTxtText.text, new[] { "Wow!", "Good!", "Great!", "Superb!", "Awesome", "Amazing" });
		Assert.True(CarsCannon.Instance.wowTxtAnim.gameObject.activeSelf);
		Assert.Contains(Game.Platform(0).platformParticles.transform.Cast<Transform>(), f => f.gameObject.activeSelf);
		Assert.True(Game.Until(() => CarsCannon.Instance.allowInput, 5));
		Game.Run("wait 2");
		Transform spawn = Game.Platform(1).carSpawnPoint;
		Assert.All(parked, c => Assert.Equal(Car.State.lerpToQueuePos, c.state));
		// The two parked cars rejoin the queue on platform 1. Their distances from the spawn,
		// divided by the 5.5 spacing and rounded, are 0.0 and 1.0, which are the first two queue
		// slots.
		Assert.Equal(new[] { 0.0, 1.0 }, parked.Select(c => Math.Round(Vector3.Distance(c.transform.position, spawn.position) / 5.5, 1)).OrderBy(i => i));
		// Nine gaps of 5.5 make 49.5, so a bound of 52 takes in a whole queue of ten cars.
		Assert.Equal(10, Game.Queued.Count(c => Vector3.Distance(c.transform.position, spawn.position) < 52));
	}

	[Fact]
	public void NearPassCountsMiss_TrainHitExplodesCarAndEndsRun()
	{
		Game.ToPlatform1();
		// A gap of 6.5 passes just behind the train, inside its near-miss margin. One miss is
		// counted, the near-miss text appears and the run goes on.
		Game.ShootAtTrain(6.5f);
		Game.Run("wait 0.3");
		Assert.Equal(1, CurrencyManager.Instance.currentMisses);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<NearMissTxtAnim>());
		Assert.True(GameManager.Instance.gameIsRunning);
		// A gap of -3 lands in the wagons. The run stops, one crashed car is counted, input locks,
		// and exactly one explosion plays within 12 units of the train.
		Game.ShootAtTrain(-3);
		Game.Run("wait 0.3");
		Assert.False(GameManager.Instance.gameIsRunning);
		Assert.Equal(1, CarsCannon.Instance.crashedCars);
		Assert.False(CarsCannon.Instance.allowInput);
		ParticleSystem blast = Assert.Single(ExplosionManager.Instance.GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying);
		Assert.True(Vector3.Distance(blast.transform.position, Game.Platform(1).trains1.First(t => t.enabledTrain).transform.position) < 12);
	}

	[Fact]
	public void CrashThenContinueByVideo_FreesThePlaceAndRunsOn()
	{
		Game.ToPlatform1();
		Parking parking = Game.Platform(1).parking;
		// The target is read before the crash. While the continue popup shows, the parking has
		// moved past this place; continuing by video rolls it back, so the next shot parks there.
		Transform first = parking.GetTargetParkingPlaceTrans();
		Game.Crash();
		Assert.Equal(Board.continueGamePopup, Game.Board);
		Assert.NotSame(first, parking.GetTargetParkingPlaceTrans());
		Game.Run("click continue");
		Assert.Equal(Board.startMenu, Game.Board);
		Assert.True(GameManager.Instance.gameIsRunning);
		Assert.Same(first, parking.GetTargetParkingPlaceTrans());
		// The tap comes 1.1 s after continuing, the same wait the "again" case uses before its
		// second crash.
		Game.Run("wait 1.1", "tap", "wait 2");
		Assert.Contains(Game.Cars, c => c.waitForExit && Vector3.Distance(c.transform.position, first.position) < 0.01f);
	}

	[Theory]
	[InlineData("skip")]
	[InlineData("fail")]
	[InlineData("none")]
	[InlineData("again")]
	public void CrashWithoutContinue_ShowsResultScreen(string how)
	{
		// Four ways to end without continuing: skipping the offer, a failed video, no video
		// available before the crash, or a second crash after one continue was already used.
		Game.ToPlatform1();
		if (how == "none") Game.Run("video none");
		if (how == "again") Game.Crash();
		if (how == "again") Game.Run("click continue", "wait 1.1");
		Game.Crash();
		if (how == "skip") Game.Run("click skip");
		if (how == "fail") Game.Run("video fail", "click continue");
		Assert.Equal(Board.resultScreen, Game.Board);
		Assert.False(GameManager.Instance.gameIsRunning);
		if (how == "fail") Assert.Equal("Sorry / No Video At The Moment", PluginManager.LastPopup);
		Assert.False(BoardManager.Instance.boards[(int)Board.continueGamePopup].isShown);
		Assert.True(Game.Until(Game.ResultShown, 3));
		// The result screen's score text shows the counted points.
		Assert.Equal(PointsManager.Instance.points.ToString(), ResultScreenController.Instance.resultScreenAnim.scoreTxt.text);
	}

	[Fact]
	public void CoinsPickedByCars_ReachTheCounter()
	{
		Game.Play();
		Game.Run("hold 0.3");
		// The coin value is the 100 from the daily bonus plus the coins collected this run, and
		// the on-screen counter shows that total.
		Assert.True(Game.Until(() => CurrencyManager.Instance.currentCoins > 0, 5));
		CurrencyManager money = CurrencyManager.Instance;
		Assert.Equal(100 + money.currentCoins, money.coinsValue);
		Assert.Equal(money.coinsValue.ToString(), UnityEngine.Object.FindObjectOfType<CoinsDisplay>().GetComponent<Text>().text);
	}

	[Fact]
	public void WinningTheLevel_CountsTheScoreAndKeepsTheBest()
	{
		Game.Play();
		// Each pass fills one platform with a hold and waits until the game is won or chunk index
		// chunk is running with input. After the fourth pass the game must be won.
		for (int chunk = 1; chunk <= 4; chunk++)
		{
			Game.Run("hold 0.3");
			Assert.True(Game.Until(() => GameManager.Instance.gameWin || LevelManager.currentLevelChunkID == chunk && CarsCannon.Instance.allowInput, 6));
		}
		Assert.True(GameManager.Instance.gameWin);
		ResultScreenAnim result = ResultScreenController.Instance.resultScreenAnim;
		Assert.True(Game.Until(Game.ResultShown, 5));
		Assert.Equal(Board.resultScreen, Game.Board);
		CurrencyManager money = CurrencyManager.Instance;
		// The expected score adds 8 to the run's misses and coins, e.g. 8 + 1 + 3 = 12. As the
		// first score it becomes the stored best, and the best-score badge shows.
		int score = 8 + money.currentMisses + money.currentCoins;
		Assert.Equal(score, PointsManager.Instance.points);
		Assert.Equal(score.ToString(), result.scoreTxt.text);
		Assert.Equal(score, PlayerPrefs.GetInt("BestScore", 0));
		Assert.True(result.bestScoreAnim.show);
	}

	[Fact]
	public void ShopLottery_UnlockIsKept_QueuedCarsTakeOnlyEnabledBodies()
	{
		Game.Menu();
		Game.Run("click shop", "wait 1", "click buyrandom");
		Assert.True(Game.Until(() => !ShopManager.Instance.blockShopButtons, 6));
		// The lottery spends all 100 coins on exactly one of cars 1 to 9, always one of 1 to 3.
		// The unlock is stored in obscured prefs under "c" plus the car index.
		int car = Assert.Single(Enumerable.Range(1, 9), ShopManager.Instance.IsUnlocked);
		Assert.InRange(car, 1, 3);
		Assert.Equal(1, ObscuredPrefs.GetInt("c" + car));
		Assert.Equal(0, CurrencyManager.Instance.coinsValue);
		Game.Run("click item0", "wait 0.3", "click back", "wait 0.5");
		Assert.Equal(Board.mainMenu, Game.Board);
		// After item0 is clicked and the menu is back, every queued car wears only the body of the
		// car that was won.
		Assert.All(Game.Queued, c => Assert.Equal("CarBody" + car, c.body.GetComponentInChildren<CarBody>().name));
		Game.Run("click play", "tap");
		Car braking = Game.Cars.Single(c => c.used);
		Assert.True(Game.Until(() => braking.state == Car.State.lerpPositionAndRotationToParkingPlace, 3));
		// While a shot car brakes into its place, the second material of its body mesh takes the
		// stop-light colour.
		Assert.Equal(braking.stopLightOn, braking.body.GetComponentInChildren<CarBody>().bodyTrans.GetComponent<MeshRenderer>().sharedMaterials[1].color);
	}

	[Fact]
	public void NoAdsPurchase_Unpaid_IsRefusedWithPopup()
	{
		Game.Menu();
		Game.Run("click noads");
		// An unpaid no-ads purchase shows the failure popup and sets neither the flag nor the
		// "nds" pref. The menu and the banner stay.
		Assert.Equal("Purchase Failed / Try Again Later", PluginManager.LastPopup);
		Assert.False(PluginsBinding.Instance.noAds);
		Assert.Equal(0, ObscuredPrefs.GetInt("nds"));
		Assert.Equal(Board.mainMenu, Game.Board);
		Assert.True(PluginManager.BannerShown);
	}

	[Fact]
	public void Ads_BannerWaitingScreenUntilTheVideoFails_InterstitialAfterTheResult()
	{
		// With the interval set to 1 here, one finished game is enough for an interstitial, but
		// only after the result screen is left.
		Game.WithSettings("remote._GAME_END_GAME_AD_INTERVAL=1\n", () =>
		{
			Game.Run("wait 1.4", "click claim");
			Assert.True(PluginManager.BannerShown);
			Game.Run("video none", "click shop", "wait 1", "click coinsvideo");
			// Asking for a video when none is available shows the waiting board and freezes time.
			// By 5.5 s the request has failed: the popup shows, and the shop returns with time
			// running.
			Assert.Equal(Board.waitForPM, Game.Board);
			Assert.Equal(0, Time.timeScale);
			Game.Run("wait 5.5");
			Assert.Equal("Sorry / No Video At The Moment", PluginManager.LastPopup);
			Assert.Equal(Board.shop, Game.Board);
			Assert.Equal(1, Time.timeScale);
			Game.Run("click back", "click play", "tap");
			Game.Win();
			Assert.Empty(PluginManager.InterstitialsShown);
			Game.Run("click next");
			// The interstitial is tagged GAME, and the stored counter is 1.
			Assert.Equal(new[] { "GAME" }, PluginManager.InterstitialsShown);
			Assert.Equal(1, PlayerPrefs.GetInt("interstitialCounter", 0));
		});
	}

	[Fact]
	public void Pause_SchedulesNotificationsADayAndTwoAhead_ResumeClearsThem()
	{
		Player.Load("parkit");
		Game.Run("wait 0.5", "pause");
		DateTime now = DateTime.Now;
		// Pausing schedules two notifications. Their times, rounded to hundredths of an hour, are
		// 24 and 48 hours after now. Resuming clears them.
		Assert.Equal(new[] { 24.0, 48.0 }, PluginManager.ScheduledNotifications.Select(n => Math.Round((n.when - now).TotalHours, 2)));
		Game.Run("resume");
		Assert.Empty(PluginManager.ScheduledNotifications);
	}

	[Fact]
	public void RemoteParameters_DefaultsUntilPluginReady_ThenFromSettings()
	{
		Game.WithSettings("remote._GAME_END_GAME_AD_INTERVAL=5\nremote._GAME_END_GAME_AD_FREE_GAMES=2\nremote._GAME_NOTIFICATION_MESSAGE=Come back\nprice.noAdsIAP=$0.99\n", () =>
		{
			// Before the plugin is ready, the defaults 3, 0 and an empty message apply. Half a
			// second later the values and the no-ads price text come from the settings file.
			Assert.Equal((3, 0, ""), (ParametersFromConfig.END_GAME_AD_INTERVAL, ParametersFromConfig.END_GAME_AD_FREE_GAMES, ParametersFromConfig.NOTIFICATION_MESSAGE));
			Game.Run("wait 0.5");
			Assert.Equal((5, 2, "Come back"), (ParametersFromConfig.END_GAME_AD_INTERVAL, ParametersFromConfig.END_GAME_AD_FREE_GAMES, ParametersFromConfig.NOTIFICATION_MESSAGE));
			Assert.Equal("$0.99", PluginsBinding.Instance.priceTexts[0].text);
		});
	}

	[Fact]
	public void Tapjoy_GetsTheSceneEvents()
	{
		// The dependency is reset first, so its event log holds only these two loads. Loading
		// Bricks after Park It records an active-scene change ending in Bricks, with one scene
		// open.
		TapjoyUnity.Internal.UnityCompat.UnityDependency.Reset();
		Player.Load("parkit");
		Player.Load("bricks");
		Assert.True(TapjoyUnity.Internal.ApiBindingAndroid.Installed);
		var events = TapjoyUnity.Internal.UnityCompat.UnityDependency.Events;
		Assert.Contains("loaded ParkIt (mode 0)", events);
		Assert.Contains("loaded Bricks (mode 0)", events);
		Assert.Contains(events, e => e.StartsWith("active") && e.EndsWith("-> Bricks"));
		Assert.Equal("Bricks", TapjoyUnity.Internal.UnityCompat.UnityDependency.GetActiveScene().Name);
		Assert.Equal(1, TapjoyUnity.Internal.UnityCompat.UnityDependency.sceneCount());
	}

	[Fact]
	public void MultiplayerManager_PoolsTenLabels_HiddenOnLevelLoad()
	{
		Player.Load("parkit");
		Game.Run("wait 0.1");
		// The search includes inactive children, so hidden labels are counted too.
		MultiplayerLabel[] labels = UnityEngine.Object.FindObjectOfType<MultiplayerManager>().GetComponentsInChildren<MultiplayerLabel>(true);
		Assert.Equal(10, labels.Length);
		Assert.All(labels, l => Assert.False(l.gameObject.activeSelf));
	}
}
