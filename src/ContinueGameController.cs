/*
 * On game over, waits one real-time second and then either shows the continue popup or shows the
 * result screen. The popup appears at most once per level load, and only when a continueGame video
 * is available. Its buttons lead to the video or to the result screen. A watched video restores
 * the board shown before the popup and resumes the game.
 */
using UnityEngine;
using System.Collections;

public class ContinueGameController : MonoBehaviour
{
	private static ContinueGameController instance;
	public static ContinueGameController Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ContinueGameController)) as ContinueGameController;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] ContinueGameController not found!");
				}
			}
			return instance;
		}
	}

	private bool continueOffered;
	private BoardManager.Board boardBeforePopup;

	void Start()
	{
		GameManager.Instance.OnGameOver += HandleGameOver;
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
	}

	private void HandleLevelLoadStarts()
	{
		continueOffered = false;
	}

	private void HandleGameOver()
	{
		// Stopping first means a second game over within the second restarts the wait instead of
		// running two coroutines.
		StopCoroutine("GameOverCor");
		StartCoroutine("GameOverCor");
	}

	IEnumerator GameOverCor()
	{
		// A real-time wait still ends while Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(1f);
		if(!continueOffered && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.continueGame))
		{
			continueOffered = true;
			// Saved so VideoAdWatchedSuccesfull can go back to this board.
			boardBeforePopup = BoardManager.Instance.CurrentBoard;
			BoardManager.Instance.ShowBoard(BoardManager.Board.continueGamePopup);
		}
		else
		{
			ResultScreenController.Instance.ShowResultScreen();
		}
	}

	public void ButtonContinue()
	{
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.continueGame);
	}

	public void ButtonSkip()
	{
		ResultScreenController.Instance.ShowResultScreen();
	}

	public void VideoAdWatchedSuccesfull()
	{
		BoardManager.Instance.ShowBoard(boardBeforePopup);
		GameManager.Instance.ContinueGame();
	}

	public void VideoAdFailedOrCancel()
	{
		ResultScreenController.Instance.ShowResultScreen();
	}
}
