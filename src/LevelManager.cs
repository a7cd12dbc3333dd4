/*
 * Tracks the current level, saved in PlayerPrefs as "level", and the chunk within it. On start and
 * on each restart, it unloads the previous level, creates a new ScenePrefabsManager object and
 * raises the load events one frame apart. A restart after a win advances the level. NextChunk
 * advances the chunk and declares a win when CarsCannon reports the last chunk.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelManager : MonoBehaviour
{
	private static LevelManager instance;
	public static LevelManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] LevelManager not found!");
				}
			}
			return instance;
		}
	}

	public static int currentLevelID;
	public static int currentLevelChunkID;

	public Action OnLevelLoadStarts;
	public Action OnLevelLoadIsDone;
	public Action OnLevelUnload;
	public Action OnLevelNextChunk;

	public bool buildScenePrefabs = true;

	private bool levelLoaded;
	private ScenePrefabsManager currentScenePrefabsManager;

	public static bool IsBonus()
	{
		// Every fifth level is a bonus one: IDs 4, 9 and 14 give true.
		return currentLevelID % 5 == 4;
	}

	void Awake()
	{
		currentLevelID = PlayerPrefs.GetInt("level", 0);
		currentLevelChunkID = 0;
	}

	IEnumerator Start()
	{
		GameManager.Instance.OnGameRestart += HandleGameRestart;
		// The one-frame wait lets the other components' Start methods run, and subscribe to the
		// load events, before the first load.
		yield return null;
		yield return StartCoroutine(LoadLevelCor());
	}

	private void HandleGameRestart()
	{
		if(GameManager.Instance.gameWin)
		{
			currentLevelID++;
			PlayerPrefs.SetInt("level", currentLevelID);
		}
		StartCoroutine(LoadLevelCor());
	}

	IEnumerator LoadLevelCor()
	{
		if(levelLoaded)
		{
			if(OnLevelUnload != null)
			{
				OnLevelUnload();
			}
			if(buildScenePrefabs)
			{
				// The old manager's object is destroyed only after the OnLevelUnload listeners
				// have run.
				Destroy(currentScenePrefabsManager.gameObject);
			}
		}
		currentLevelChunkID = 0;
		if(OnLevelLoadStarts != null)
		{
			OnLevelLoadStarts();
		}
		if(buildScenePrefabs)
		{
			currentScenePrefabsManager = new GameObject("ScenePrefabsManager").AddComponent<ScenePrefabsManager>();
		}
		levelLoaded = true;

		// OnLevelLoadIsDone fires a frame later, after the new manager exists and the old object's
		// Destroy has taken effect.
		yield return null;
		if(OnLevelLoadIsDone != null)
		{
			OnLevelLoadIsDone();
		}
	}

	public void NextChunk()
	{
		currentLevelChunkID++;
		if(OnLevelNextChunk != null)
		{
			OnLevelNextChunk();
		}
		if(CarsCannon.Instance.LastChunk())
		{
			GameManager.Instance.GameWin();
		}
	}
}
