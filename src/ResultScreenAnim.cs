/*
 * Plays the end-of-round tally. Parked cars, misses and coins are added to the shared score in
 * steps, with a tick sound whose pitch rises, while a second coroutine pulses the coin and score
 * transforms. ShowAnim starts ShowAnimCor, which starts AnimCoinsTransScale; the two coroutines
 * share only the addingPoints flag, which the tally clears to end the pulsing. Setting
 * skipAnimation to true mid-tally removes the waits, so the remaining steps finish in the current
 * frame. Afterwards the best score is stored, a daily bonus or the double-coins offer may appear,
 * and the close button is shown last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenAnim : MonoBehaviour
{

	public Transform[] coinsTrans;
	public Transform[] scoreTrans;

	public Text coinsTxt;
	public Text scoreTxt;
	/// <summary>
	/// Base scales captured on each AnimCoinsTransScale run; every animated scale is one of these
	/// values times a curve sample.
	/// </summary>
	Vector3[] coinsTransScale0;
	Vector3[] scoreTransScale0;

	public AnimationCurve scaleUpAnim;
	public AnimationCurve scaleUpLoopAnim;
	public ResultPageParticleController resultScreenParticles;

	public GuiRectAnim bestScoreAnim;
	public GuiRectAnim hideResultScreenButton;

	public bool skipAnimation = false;
	public bool showDoubleCoins = false;

	/// <summary>
	/// Cleared by ShowAnimCor to tell AnimCoinsTransScale to stop looping and play its ending.
	/// </summary>
	bool addingPoints = true;


	// Use this for initialization
	private void Start()
	{
		bestScoreAnim.HideImmediately();
		hideResultScreenButton.HideImmediately();
	}

	public void ShowAnim()
	{
		StartCoroutine(ShowAnimCor());
	}

	IEnumerator ShowAnimCor()
	{
		// Reset here because a skip left over from a previous showing would otherwise make this
		// tally run without any waits.
		skipAnimation = false;

		bestScoreAnim.HideImmediately();
		hideResultScreenButton.HideImmediately();
		resultScreenParticles.Enable();

		int misses = CurrencyManager.Instance.currentMisses;
		int cars = CarsCannon.Instance.GetParkedCars();
		int coins = CurrencyManager.Instance.currentCoins;
		float pitch = 0.9f;
		// Points added per step: 60 cars become steps of 25, 25 and 10, each with one sound and
		// one 0.05 s wait.
		int interval = 25;

		addingPoints = true;
		StartCoroutine(AnimCoinsTransScale());

		while (cars > 0)
		{
			if (cars < interval)
			{
				PointsManager.Instance.points += cars;
				cars = 0;
			}
			else
			{
				PointsManager.Instance.points += interval;
				cars -= interval;
			}

			scoreTxt.text = PointsManager.Instance.points.ToString();
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
			// Pitch keeps rising across all three loops, so a long tally ends well above 0.9.
			pitch += 0.0075f;
			// A realtime wait keeps the tally advancing even when Time.timeScale is zero.
			if (skipAnimation == false)
				yield return new WaitForSecondsRealtime(0.05f);
		}

		// 125 misses: once at most this many remain, about five steps, the pulse is told to wind
		// down so its ending overlaps the tail of the tally.
		int disableAnimTrigger = 5 * interval;

		while (misses > 0)
		{
			if (misses < interval)
			{
				PointsManager.Instance.points += misses;
				misses = 0;
			}
			else
			{
				PointsManager.Instance.points += interval;
				misses -= interval;
			}

			if (addingPoints == true)
			{
				if (misses <= disableAnimTrigger)
					addingPoints = false;
			}

			scoreTxt.text = PointsManager.Instance.points.ToString();
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
			pitch += 0.0075f;
			if (skipAnimation == false)
				yield return new WaitForSecondsRealtime(0.05f);
		}
		// Covers zero misses, where the loop above never runs and the flag would otherwise stay
		// set.
		addingPoints = false;

		while (coins > 0)
		{
			if (coins < interval)
			{
				PointsManager.Instance.points += coins;
				coins = 0;
			}
			else
			{
				PointsManager.Instance.points += interval;
				coins -= interval;
			}

			scoreTxt.text = PointsManager.Instance.points.ToString();
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
			pitch += 0.0075f;
			if (skipAnimation == false)
				yield return new WaitForSecondsRealtime(0.05f);
		}


		// The score is stored only when strictly higher than the saved value; the badge appears
		// only without a skip and while the result screen is still the current board.
		if (PlayerPrefs.GetInt("BestScore", 0) < PointsManager.Instance.points)
		{
			PlayerPrefs.SetInt("BestScore", PointsManager.Instance.points);

			if (skipAnimation == false && BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
			{
				bestScoreAnim.Show(null);
			}
		}

		if (skipAnimation == true)
		{
			showDoubleCoins = false;
			ResultScreenController.Instance.showDoubleCoinsObject.HideImmediately();
		}
		else
		{
			if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
			{
				// Empty branch: a daily bonus that is shown takes precedence, so the double-coins
				// offer is not shown.
				if (DailyBonusManager.Instance.TryToShowDailyBonus() == true)
				{
				}
				else if (showDoubleCoins == true)
				{
					ResultScreenController.Instance.showDoubleCoinsObject.Show(null);
				}
			}
		}

		// Flushes the best score before the close button lets the player leave.
		PlayerPrefs.Save();
		hideResultScreenButton.Show(null);
	}


	IEnumerator AnimCoinsTransScale()
	{
		coinsTransScale0 = new Vector3[coinsTrans.Length];
		scoreTransScale0 = new Vector3[scoreTrans.Length];

		for (int i = 0; i < coinsTrans.Length; i++)
		{
			coinsTransScale0[i] = coinsTrans[i].localScale;
		}
		for (int i = 0; i < scoreTrans.Length; i++)
		{
			scoreTransScale0[i] = scoreTrans[i].localScale;
		}

		float scaleFactor = 0;
		float scaleSpeed = 1f;
		// One pulse lasts a third of a second of unscaled time, since scaleSpeed is 1.
		float loopAnimLengthInSec = 1f / 3f;

		do
		{
			scaleFactor += Time.unscaledDeltaTime * scaleSpeed;

			for (int i = 0; i < coinsTrans.Length; i++)
			{
				coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpLoopAnim.Evaluate(scaleFactor % loopAnimLengthInSec);
			}
			for (int i = 0; i < scoreTrans.Length; i++)
			{
				scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpLoopAnim.Evaluate(scaleFactor % loopAnimLengthInSec);
			}
			yield return null;
		}
		while (addingPoints == true);

		// Keeps only the position within the current pulse, so the next phase finishes that pulse
		// instead of jumping to its start; for example, 1.5 s elapsed becomes about 0.167.
		scaleFactor %= loopAnimLengthInSec;

		do
		{
			scaleFactor += Time.unscaledDeltaTime * scaleSpeed;

			for (int i = 0; i < coinsTrans.Length; i++)
			{
				coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpLoopAnim.Evaluate(Mathf.Clamp01(scaleFactor));
			}
			for (int i = 0; i < scoreTrans.Length; i++)
			{
				scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpLoopAnim.Evaluate(Mathf.Clamp01(scaleFactor));
			}

			yield return null;
		}
		while (scaleFactor < loopAnimLengthInSec);

		// The final phase plays scaleUpAnim once over one second; each transform ends at its base
		// scale times the curve's value at 1.
		scaleFactor = 0;

		do
		{
			scaleFactor += Time.unscaledDeltaTime * scaleSpeed;

			for (int i = 0; i < coinsTrans.Length; i++)
			{
				coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpAnim.Evaluate(Mathf.Clamp01(scaleFactor));
			}

			for (int i = 0; i < scoreTrans.Length; i++)
			{
				scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpAnim.Evaluate(Mathf.Clamp01(scaleFactor));
			}

			yield return null;
		}
		while (scaleFactor < 1);

	}


}
