/*
 * Keeps the coin balance in ObscuredPrefs under "coins". It also keeps per-run counts of coins and
 * near misses, which reset to zero when a level load starts. AddCoin and SpendCoins change the
 * stored balance and pass the new total to OnCoinsChange.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class CurrencyManager : MonoBehaviour
{
	private static CurrencyManager instance;
	public static CurrencyManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(CurrencyManager)) as CurrencyManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] CurrencyManager not found!");
				}
			}
			return instance;
		}
	}

	public Action<int> OnCoinsChange;

	public int currentCoins;
	public int currentMisses;

	/// <summary>
	/// Each get and set goes straight to ObscuredPrefs, so "coinsValue += value" reads the stored
	/// value and writes the sum back.
	/// </summary>
	public int coinsValue
	{
		get
		{
			return ObscuredPrefs.GetInt("coins", 0);
		}
		private set
		{
			ObscuredPrefs.SetInt("coins", value);
		}
	}

	void Start()
	{
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
	}

	private void HandleLevelLoadStarts()
	{
		currentCoins = 0;
		currentMisses = 0;
	}

	public void AddCoin(int value, bool inThisRun)
	{
		coinsValue += value;
		// With inThisRun false, as the daily bonus and doubled coins pass, only the balance grows
		// and the run total stays unchanged.
		if(inThisRun)
		{
			currentCoins += value;
		}
		if(OnCoinsChange != null)
		{
			OnCoinsChange(coinsValue);
		}
	}

	public void AddNearMiss(int value)
	{
		currentMisses += value;
	}

	public bool SpendCoins(int value)
	{
		// A spend larger than the balance is refused as a whole. For example, spending 50 against
		// a balance of 30 returns false and leaves 30.
		if(value > coinsValue)
		{
			return false;
		}
		coinsValue -= value;
		if(OnCoinsChange != null)
		{
			OnCoinsChange(coinsValue);
		}
		return true;
	}
}
