/*
 * Holds the game's run state and broadcasts each change through Action events. RunGame starts a
 * run once, and GameOver ends it, optionally remembering the ball and position that caused it.
 * ContinueGame revives that ball and runs again. GameWin fires only once until RestartGame clears
 * it. The class also keeps the list of FallingBall objects and a flag for transitions between
 * platforms.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	private static GameManager instance;
	public static GameManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] GameManager not found!");
				}
			}
			return instance;
		}
	}

	public Action OnGameRun;
	public Action OnGameRestart;
	public Action OnGameWin;
	public Action OnGameOver;
	public Action OnGameContinue;
	public Action OnStartTransitToAnotherPlatform;
	public Action OnEndTransitToAnotherPlatform;

	public bool gameIsRunning;
	public bool gameWin;
	public bool transitionToAnotherPlatform;

	public List<FallingBall> balls = new List<FallingBall>();

	private Vector3 gameOverPos;
	private FallingBall gameOverBall;

	public void AddBall(FallingBall ball)
	{
		balls.Add(ball);
	}

	public void RemoveBall(FallingBall ball)
	{
		balls.Remove(ball);
	}

	public bool IsLastBallInGame()
	{
		int ballsInGame = 0;
		for(int i = 0; i < balls.Count; i++)
		{
			if(balls[i].IsInGame())
			{
				ballsInGame++;
			}
		}
		// True only when exactly one ball reports IsInGame; zero, or two or more, give false.
		return ballsInGame == 1;
	}

	public void RunGame()
	{
		// The guard makes repeated calls harmless; ContinueGame can call this because GameOver has
		// already cleared the flag.
		if(gameIsRunning)
		{
			return;
		}
		gameIsRunning = true;
		if(OnGameRun != null)
		{
			OnGameRun();
		}
	}

	public void GameOver()
	{
		gameIsRunning = false;
		if(OnGameOver != null)
		{
			OnGameOver();
		}
	}

	public void GameOver(Vector3 pos, FallingBall ball)
	{
		gameOverPos = pos;
		gameOverBall = ball;
		GameOver();
	}

	public void ContinueGame()
	{
		if(gameOverBall != null)
		{
			gameOverBall.ContinueGame(gameOverPos);
			// Cleared so a later continue without a new ball-specific game over does not revive
			// the same ball again.
			gameOverBall = null;
		}
		if(OnGameContinue != null)
		{
			OnGameContinue();
		}
		RunGame();
	}

	public void GameWin()
	{
		// Every win after the first is ignored until RestartGame resets the flag.
		if(gameWin)
		{
			return;
		}
		gameWin = true;
		gameIsRunning = false;
		if(OnGameWin != null)
		{
			OnGameWin();
		}
	}

	public void RestartGame()
	{
		if(OnGameRestart != null)
		{
			// gameWin is still true while OnGameRestart runs, so LevelManager can see the win and
			// advance the level before the flag is cleared.
			OnGameRestart();
		}
		gameWin = false;
	}

	public void StartTransitToAnotherPlatform()
	{
		transitionToAnotherPlatform = true;
		if(OnStartTransitToAnotherPlatform != null)
		{
			OnStartTransitToAnotherPlatform();
		}
	}

	public void EndTransitToAnotherPlatform()
	{
		transitionToAnotherPlatform = false;
		if(OnEndTransitToAnotherPlatform != null)
		{
			OnEndTransitToAnotherPlatform();
		}
	}
}
