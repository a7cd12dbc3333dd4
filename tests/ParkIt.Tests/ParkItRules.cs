/*
 * Checks the rules the Park It journeys rest on, often by calling game methods directly instead of
 * through input. The rules covered are parking sizes and order, platform setup, the car queue,
 * shop unlocks and prices, coin spending, level progress and saving, the result screen, GUI
 * animation, remote setting parsing and the plugin waiting screen. Tests start from Level,
 * Game.Menu or Game.Play, and several read PlayerPrefs or ObscuredPrefs to see what persists.
 */
using System.Linq;
using ParkIt;
using UnityEngine;
using Xunit;
using Board = BoardManager.Board;

/// <summary>The rules, branches and error paths the Park It jobs rest on.</summary>
public class ParkItRules
{
	/// <summary>Park It loaded and its level built (no input yet).</summary>
	private static void Level()
	{
		Player.Load("parkit");
		Game.Run("wait 0.2");
	}

	[Fact]
	public void Parking_EveryFillPicksItsSize_DistinctPlacesShown_MarginOfTheBigRings()
	{
		Level();
		Parking parking = Game.Platform(0).parking;
		int[] sizes = { 2, 6, 10, 14, 16, 20, 24, 28, 32 };
		// Gathers every place in the parking: the children of the first two children of each of
		// its first two children, flattened.
		Transform[] all = new[] { 0, 1 }.SelectMany(g => new[] { 0, 1 }.SelectMany(r => parking.transform.GetChild(g).GetChild(r).Cast<Transform>())).ToArray();
		for (int type = 0; type < sizes.Length; type++)
		{
			// Dividing by 8 maps the nine types onto fills 0, 0.125 … 1. For example, type 2 gives
			// 0.25 and a size of 10.
			parking.InitParking(type / 8f);
			Assert.Equal(sizes[type], parking.myParkingSize);
			Assert.Equal(sizes[type], parking.currentParkingPlacesTrans.Distinct().Count());
			// The active places in the hierarchy are exactly the places in use. They are compared
			// by instance id so that order does not matter.
			Assert.Equal(parking.currentParkingPlacesTrans.OrderBy(t => t.GetInstanceID()), all.Where(t => t.gameObject.activeSelf).OrderBy(t => t.GetInstanceID()));
			// The margin is 0.9 times the type's scale, except types 5 and 6 (sizes 20 and 24),
			// which use a fixed 0.76.
			float margin = type == 5 || type == 6 ? 0.76f : 0.9f * parking.parkingTypeScale[type];
			Assert.Equal(margin, parking.parkingMarginToScale.localScale.x, 4);
		}
	}

	[Fact]
	public void Parking_WalksItsOrder_KnowsTheLastPlace_RollbackClampsAtZero()
	{
		Level();
		Parking parking = Game.Platform(0).parking;
		parking.InitParking(0.25f);
		Transform[] order = parking.currentParkingPlacesTrans;
		// With ten places, the tenth in order is child 5 of the first row of the second group.
		Assert.Same(parking.transform.GetChild(1).GetChild(0).GetChild(5), order[9]);
		for (int i = 0; i < 10; i++)
		{
			Assert.Same(order[i], parking.GetTargetParkingPlaceTrans());
			Assert.Equal(i == 9, parking.LastParkingPlace());
			parking.SwitchToNextParkingPlace();
		}
		// After the tenth switch there is no target place left.
		Assert.Null(parking.GetTargetParkingPlaceTrans());
		// Rollback moves back by the count: from index 10, going back 3 gives index 7. Going back
		// 100 stops at index 0.
		parking.RollbackParkingPlace(3);
		Assert.Same(order[7], parking.GetTargetParkingPlaceTrans());
		parking.RollbackParkingPlace(100);
		Assert.Same(order[0], parking.GetTargetParkingPlaceTrans());
	}

	[Theory]
	[InlineData(0, 0, 0.1f, 0.2f, 0, false)]
	[InlineData(3, 1, 0.1f, 0.2f, 1, false)]
	[InlineData(2, 4, 0.1f, 0.2f, 2, true)]
	[InlineData(1, 2, 1f, 1f, 1, true)]
	public void Platform_Initialize_ShowsRailsAndTrains_HeavyOrManyTrainsShrinkTheParking(int rails, int trains, float minFill, float maxFill, int running, bool smaller)
	{
		// Each row gives the rails, the trains asked for, the fill range, the trains expected
		// running and whether the parking shrinks. For example, 2 rails with 4 trains run 2 trains
		// and shrink the parking to 14–20 places.
		Level();
		Platform p = Game.Platform(0);
		p.Initialize(0, rails, trains, minFill, maxFill, 35, 45, false, 1);
		Assert.Equal(Enumerable.Range(0, 3).Select(i => i < rails), p.rails.Select(r => r.activeSelf));
		// The first platform size is shown even with no rails; the others follow the rail count.
		Assert.Equal(Enumerable.Range(0, 3).Select(i => i == 0 || i < rails), p.platformSizes.Select(g => g.activeSelf));
		Assert.Equal(running, p.trains1.Count(t => t.enabledTrain && t.speed != 0 && t.gameObject.activeSelf));
		// Disabled trains have zero speed and length, no coin helper, and are inactive.
		Assert.All(p.trains1.Where(t => !t.enabledTrain), t =>
		{
			Assert.Equal(0, t.speed);
			Assert.Equal(0, t.GetTrainsLength());
			Assert.Null(t.GetCoinPosHelperA());
			Assert.False(t.gameObject.activeSelf);
		});
		// When every rail has two trains, each of the first rails trains has at least one coin
		// helper.
		if (trains == rails * 2) Assert.All(p.trains1.Take(rails), t => Assert.NotNull(t.GetCoinPosHelperA() ?? t.GetCoinPosHelperB()));
		// Without shrinking, the parking keeps the largest size, 32.
		if (smaller) Assert.InRange(p.parking.myParkingSize, 14, 20);
		else Assert.Equal(32, p.parking.myParkingSize);
	}

	[Fact]
	public void CarsCannon_ShotTakesFirstQueuedCar_RestMoveUp_NewAtEnd_FullQueueDropsAddedCar()
	{
		Game.Play();
		Transform spawn = Game.Platform(0).carSpawnPoint;
		Car[] before = Game.Queued.OrderBy(c => Vector3.Distance(c.transform.position, spawn.position)).ToArray();
		Game.Run("tap", "wait 1");
		Assert.True(before[0].used);
		Car[] after = Game.Queued.OrderBy(c => Vector3.Distance(c.transform.position, spawn.position)).ToArray();
		// After a shot the other nine cars move up one slot, and a new car joins at the end.
		Assert.Equal(before.Skip(1), after.Take(9));
		Assert.DoesNotContain(after[9], before);
		// Slot i sits 5.5 × i units back along the spawn's forward axis, within 0.15; slot 9 is
		// 49.5 units back.
		for (int i = 0; i < 10; i++) Assert.True(Vector3.Distance(spawn.position - spawn.forward * 5.5f * i, after[i].transform.position) < 0.15f);
		Game.Run("wait 1");
		Assert.True(before[0].waitForExit);
		// Adding a parked car while the queue is full deactivates the car and clears its exit
		// flag, and the queue stays as it was.
		CarsCannon.Instance.AddToNextQueue(before[0], 0);
		Assert.False(before[0].gameObject.activeSelf);
		Assert.False(before[0].waitForExit);
		Assert.Equal(after, Game.Queued.OrderBy(c => Vector3.Distance(c.transform.position, spawn.position)));
	}

	[Fact]
	public void Shop_UnlockIsKeptWhenTheGameOpensAgain()
	{
		Game.Menu();
		Game.Run("click shop", "wait 1", "click item0", "wait 0.3", "click back");
		ShopManager.Instance.Unlock(5);
		// Rebuilding the scene reopens the game. Unlocks persist, the bonus is not offered again
		// and the coins stay at 100.
		ParkItScene.Build();
		Game.Run("wait 1.4");
		Assert.True(ShopManager.Instance.IsUnlocked(5));
		Assert.False(ShopManager.Instance.IsUnlocked(4));
		// "2/10" counts car 0 and car 5 as unlocked out of ten.
		Assert.Equal("2/10", ShopManager.Instance.shopButtonTexts[0].text);
		Assert.True(ShopManager.Instance.sliderItemsInOrderID[5].GetComponentInChildren<GuiSwitch>().switchEnabled);
		Assert.True(ShopManager.Instance.sliderItemsInOrderID[0].GetComponentInChildren<GuiSwitch>().switchEnabled);
		Assert.Equal(100, CurrencyManager.Instance.coinsValue);
		Assert.False(DailyBonusManager.Instance.popup.gameObject.activeSelf);
	}

	[Fact]
	public void Shop_LotteryWithOneLockedCarOnThePage_UnlocksItAndSpendsThePrice()
	{
		Game.Menu();
		// With cars 1 and 2 already unlocked, car 3 is the only locked car on the lottery page. It
		// gets unlocked, leaving 0 coins, 4/10 unlocked and the lottery button hidden.
		ShopManager.Instance.Unlock(1);
		ShopManager.Instance.Unlock(2);
		Game.Run("click shop", "wait 1", "click buyrandom");
		Assert.True(Game.Until(() => !ShopManager.Instance.blockShopButtons, 3));
		Assert.True(ShopManager.Instance.IsUnlocked(3));
		Assert.Equal("4/10", ShopManager.Instance.shopButtonTexts[0].text);
		Assert.Equal(0, CurrencyManager.Instance.coinsValue);
		Assert.False(ShopManager.Instance.unlockRandomButtonObject.activeSelf);
	}

	[Fact]
	public void Shop_CoinsToOpenIt_AreTheFirstLockedCarsPrice_NoneWhenAllUnlocked()
	{
		Level();
		ShopManager shop = ShopManager.Instance;
		// The trigger is the price of the first locked car: 100 with only car 0 unlocked, 150 once
		// cars 1 and 2 are unlocked, and int.MaxValue when none is left.
		Assert.Equal(100, shop.GetCoinValueTriggerToOpenShop());
		shop.Unlock(1);
		shop.Unlock(2);
		Assert.Equal(150, shop.GetCoinValueTriggerToOpenShop());
		for (int i = 3; i < 10; i++) shop.Unlock(i);
		Assert.Equal(int.MaxValue, shop.GetCoinValueTriggerToOpenShop());
	}

	[Fact]
	public void Coins_SpendingMoreThanHeld_IsRefusedAndNothingSpent()
	{
		Game.Menu();
		CurrencyManager money = CurrencyManager.Instance;
		int changes = 0;
		money.OnCoinsChange += v => changes++;
		// A refused spend leaves the coins as they are and fires no change event. Spending exactly
		// everything fires one event.
		Assert.False(money.SpendCoins(101));
		Assert.Equal((100, 0), (money.coinsValue, changes));
		Assert.True(money.SpendCoins(100));
		Assert.Equal((0, 1), (money.coinsValue, changes));
		Game.Run("click shop", "wait 1");
		// With 0 coins the lottery does not start: the buttons stay unblocked and the count stays
		// at 1/10.
		ShopManager.Instance.ButtonBuyRandom();
		Assert.False(ShopManager.Instance.blockShopButtons);
		Assert.Equal("1/10", ShopManager.Instance.shopButtonTexts[0].text);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Level_NextChunkPastTheLastPlatformWins_OnlyAWinLoadsAndSavesTheNextLevel_BestScoreKept(bool win)
	{
		Game.Play();
		Game.Run(win ? "tap" : "hold 0.3");
		// A stored best of 1000 is above any score reached here, so it stays and the badge stays
		// hidden.
		PlayerPrefs.SetInt("BestScore", 1000);
		if (win)
		{
			// Three NextChunk calls only advance the level; the fourth, past the last platform,
			// wins.
			for (int i = 0; i < 3; i++) LevelManager.Instance.NextChunk();
			Assert.False(GameManager.Instance.gameWin);
			LevelManager.Instance.NextChunk();
			Assert.True(GameManager.Instance.gameWin);
		}
		else
		{
			Game.Run("video none");
			GameManager.Instance.GameOver();
		}
		Assert.False(GameManager.Instance.gameIsRunning);
		Assert.True(Game.Until(Game.ResultShown, 4));
		Assert.Equal(1000, PlayerPrefs.GetInt("BestScore", 0));
		Assert.False(ResultScreenController.Instance.resultScreenAnim.bestScoreAnim.show);
		Game.Run("click next", "wait 0.1");
		Assert.Equal(Board.mainMenu, Game.Board);
		// Only a win moves to level 1 and stores it. After next, platform 0 has 6 places on level
		// 1 and 2 on level 0.
		Assert.Equal(win ? 1 : 0, LevelManager.currentLevelID);
		Assert.Equal(win ? 1 : 0, PlayerPrefs.GetInt("level", 0));
		Assert.Equal(0, LevelManager.currentLevelChunkID);
		Assert.Equal(win ? 6 : 2, Game.Platform(0).parking.myParkingSize);
	}

	[Fact]
	public void ResultScreen_FirstShownWithNothingToCount_StillOffersNext_BestScoreStaysHidden_CountersSettle()
	{
		Game.Play();
		Game.Run("video none");
		ResultScreenAnim result = ResultScreenController.Instance.resultScreenAnim;
		// The badge position is recorded before game over. With nothing to count, it is still
		// there when the result board comes up.
		Vector3 hidden = result.bestScoreAnim.transform.localPosition;
		GameManager.Instance.GameOver();
		Assert.True(Game.Until(() => Game.Board == Board.resultScreen, 4));
		Assert.Equal(hidden, result.bestScoreAnim.transform.localPosition);
		Assert.True(Game.Until(Game.ResultShown, 4));
		Game.Run("wait 2");
		// After counting, the first score element settles at unit scale.
		Assert.Equal(Vector3.one, result.scoreTrans[0].localScale);
	}

	[Fact]
	public void GuiRectAnim_HideEndsBelowTheScreenAndDisables_ShowComesBackToItsPlace()
	{
		Player.Load("parkit");
		Game.Run("wait 2");
		GuiRectAnim popup = DailyBonusManager.Instance.popup;
		// The shown popup rests at the origin. After the claim it stays active while it hides; a
		// second later it is inactive and below y -1920. Show brings it back to the origin.
		Assert.Equal((true, Vector3.zero), (popup.gameObject.activeSelf, popup.transform.localPosition));
		Game.Run("click claim");
		Assert.True(popup.gameObject.activeSelf);
		Game.Run("wait 1");
		Assert.False(popup.gameObject.activeSelf);
		Assert.True(popup.transform.localPosition.y < -1920);
		popup.Show();
		Game.Run("wait 1");
		Assert.Equal((true, Vector3.zero), (popup.gameObject.activeSelf, popup.transform.localPosition));
	}

	[Fact]
	public void RemoteParameters_NotANumberOrMissing_GiveTheDefaults()
	{
		// "soon" is not a number, so the interval falls back to 3. The missing keys give 0 and an
		// empty message, even though the plugin is ready.
		Game.WithSettings("remote._GAME_END_GAME_AD_INTERVAL=soon\n", () =>
		{
			Game.Run("wait 0.5");
			Assert.True(PluginManager.IsPluginManagerReady);
			Assert.Equal((3, 0, ""), (ParametersFromConfig.END_GAME_AD_INTERVAL, ParametersFromConfig.END_GAME_AD_FREE_GAMES, ParametersFromConfig.NOTIFICATION_MESSAGE));
		});
	}

	[Theory]
	[InlineData("fail", "Sorry / No Video At The Moment")]
	[InlineData("cancel", "Sorry / You Need To Watch Whole Video")]
	public void CoinsVideo_FailedOrCancelled_PopupNoCoins_WaitingScreenHidden(string outcome, string popup)
	{
		Game.Menu();
		// The video outcome is set before the click. Either failure shows its popup, grants no
		// coins, and puts time scale and volume back to 1.
		Game.Run("click shop", "wait 1", "video " + outcome, "click coinsvideo");
		Assert.Equal(popup, PluginManager.LastPopup);
		Assert.Equal(Board.shop, Game.Board);
		Assert.Equal(100, CurrencyManager.Instance.coinsValue);
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.False(ShopManager.Instance.blockShopButtons);
	}

	[Fact]
	public void WaitingScreen_NoAnswerWithinTenSeconds_GoesBackToTheBoard()
	{
		Game.Menu();
		// Restore shows the waiting board over the menu, which stays shown. The waiting board is
		// still up at 9.8 s and gives way to the menu by 10.1 s.
		Game.Run("click restore");
		Assert.Equal(Board.waitForPM, Game.Board);
		Assert.True(BoardManager.Instance.boards[(int)Board.mainMenu].isShown);
		Game.Run("wait 9.8");
		Assert.Equal(Board.waitForPM, Game.Board);
		Game.Run("wait 0.3");
		Assert.Equal(Board.mainMenu, Game.Board);
	}
}
