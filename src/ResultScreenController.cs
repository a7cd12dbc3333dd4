/*
 * Shows the result screen, either 1.5 real-time seconds after a win or directly when called after
 * a game over. The doubled-coins offer appears only when the run collected coins. The next button
 * counts the finished game, may show an interstitial ad, restarts the game and returns to the main
 * menu.
 */
using UnityEngine;
using System.Collections;

public class ResultScreenController : MonoBehaviour
{
	private static ResultScreenController instance;
	public static ResultScreenController Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ResultScreenController)) as ResultScreenController;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] ResultScreenController not found!");
				}
			}
			return instance;
		}
	}

	public ResultScreenAnim resultScreenAnim;
	public GuiRectAnim showDoubleCoinsObject;

	void Start()
	{
		GameManager.Instance.OnGameWin += HandleGameWin;
	}

	private void HandleGameWin()
	{
		StartCoroutine(ShowResultScreenCor());
	}

	IEnumerator ShowResultScreenCor()
	{
		yield return new WaitForSecondsRealtime(1.5f);
		ShowResultScreen();
	}

	public void ShowResultScreen()
	{
		BoardManager.Instance.ShowBoard(BoardManager.Board.resultScreen);
		resultScreenAnim.showDoubleCoins = CurrencyManager.Instance.currentCoins > 0;
		resultScreenAnim.ShowAnim();
	}

	public void ButtonDoubleCoins()
	{
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.doubleCoins);
	}

	public void ButtonNext()
	{
		showDoubleCoinsObject.Hide();
		CrossRoad.PM.GamesAdsCounter++;
		// With F free games and an interval N, the ad shows on counts above F that are multiples
		// of N. For example, F 2 and N 3 give ads on the 3rd, 6th and 9th games.
		if(CrossRoad.PM.GamesAdsCounter > ParametersFromConfig.END_GAME_AD_FREE_GAMES && CrossRoad.PM.GamesAdsCounter % ParametersFromConfig.END_GAME_AD_INTERVAL == 0)
		{
			PluginsBinding.Instance.ShowInterstitialAd();
		}
		// RestartGame runs first, so its listeners start loading the next level as the main menu
		// appears.
		GameManager.Instance.RestartGame();
		BoardManager.Instance.ShowBoard(BoardManager.Board.mainMenu);
	}

	public void DoubleCoinsSuccess()
	{
		// Adding currentCoins again with inThisRun false doubles the run's earnings in the balance
		// without raising currentCoins.
		CurrencyManager.Instance.AddCoin(CurrencyManager.Instance.currentCoins, false);
		showDoubleCoinsObject.Hide();
	}

	public void VideoAdFailedOrCancel()
	{
		BoardManager.Instance.ShowBoard(BoardManager.Board.resultScreen);
	}
}
