/*
 * Offers a coin bonus once per calendar day. TryToShowDailyBonus compares the stored claim day
 * with today; if they differ, it hides the current board's controls and shows the popup.
 * ClaimBonus pays the coins, stores today and goes back to the saved board.
 */
using UnityEngine;
using System;

public class DailyBonusManager : MonoBehaviour
{
	private static DailyBonusManager instance;
	public static DailyBonusManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(DailyBonusManager)) as DailyBonusManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] DailyBonusManager not found!");
				}
			}
			return instance;
		}
	}

	public GuiRectAnim popup;
	public int bonusCoins = 100;

	private BoardManager.Board boardToBack;

	private int Today()
	{
		DateTime today = DateTime.Now.Date;
		// Packs the local date into one int as yyyymmdd, so each day gives its own value.
		return today.Year * 10000 + today.Month * 100 + today.Day;
	}

	public bool TryToShowDailyBonus()
	{
		if(PlayerPrefs.GetInt("dailyBonusDay", 0) == Today())
		{
			return false;
		}
		boardToBack = BoardManager.Instance.CurrentBoard;
		BoardManager.Instance.HideControlls();
		popup.Show();
		return true;
	}

	public void ClaimBonus()
	{
		CurrencyManager.Instance.AddCoin(bonusCoins, false);
		PlayerPrefs.SetInt("dailyBonusDay", Today());
		popup.Hide();
		BoardManager.Instance.ShowBoard(boardToBack);
		CarsCannon.Instance.allowInput = true;
	}
}
