/*
 * Builds a level from four chunk prefabs on Awake, seeding Unity's random generator from the level
 * and chunk IDs so the same IDs give the same layout. Each chunk is instantiated from Resources
 * and linked to the previous one. Its Platform is set up with rail and train counts, train density
 * and speed ranges, and a parking fill amount, all of which grow with the level ID. The last
 * platform is flagged as final, and the platforms array then answers scene-center and
 * parking-capacity queries.
 */
using ParkIt;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenePrefabsManager : MonoBehaviour {

	private bool debugMode = false;
	public Transform levelWinTrans;

	public int prefabMaxID;
	public int prefabAMaxID;
	public int prefabBMaxID;
	public int prefabCMaxID;
	public int prefabDMaxID;
	public int prefabBonusMaxID;

	public ScenePrefab[] levelPrefabs;
	public int[] levelTypes = new int[] { 10, 20, 30, 40 };
	private int levelLength = 4;

	public Platform[] levelPlatforms;



	private void Awake()
	{
		Transform parent = transform;
		int seed = LevelManager.currentLevelID + (10000 + LevelManager.currentLevelChunkID);
		Random.InitState(seed);

		ScenePrefab previousLevelPrefab = null;
		levelPrefabs = new ScenePrefab[levelLength];
		levelPlatforms = new Platform[levelLength];

		//generating new level prefabs:
		for (int i = 0; i < levelLength; i++)
		{
			ScenePrefab level = Instantiate(Resources.Load("Prefabs/ScenePrefab") as GameObject, parent).GetComponent<ScenePrefab>();
			level.Init(previousLevelPrefab);
			previousLevelPrefab = level;
			levelPrefabs[i] = level;
			levelPlatforms[i] = level.GetComponentInChildren<Platform>();

			// Per chunk, the random draws happen in the order trains, fill amount, rails (the last
			// through argument order); reordering them changes every layout for a given seed.
			int trainsCount = GetTrainsCount(i);
			float fillAmount = GetParkingPlacesFillAmount();
			levelPlatforms[i].Initialize(i, GetRailsCount(i), trainsCount, GetMinTrainsAmount(), GetMaxTrainsAmount(),
				GetMinTrainsSpeed(), GetMaxTrainsSpeed(), GetMovingPlatformState(), fillAmount);
		}

		levelPlatforms[levelPlatforms.Length - 1].SetAsLastPrefab();
	}

	private int GetRailsCount(int chunkID)
	{
		// The first chunk of level 0 gets no rails and returns before drawing a random number.
		if (LevelManager.currentLevelID == 0 && chunkID == 0)
			return 0;

		// Integer Random.Range excludes the maximum, so this yields 1 to 3.
		if (LevelManager.currentLevelID < 10)
			return Random.Range(1, 4);

		return Random.Range(2, 4);
	}

	private int GetTrainsCount(int chunkID)
	{
		if (LevelManager.currentLevelID == 0 && chunkID == 0)
			return 0;

		if (LevelManager.currentLevelID < 10)
			return Random.Range(1, 3);

		if (LevelManager.currentLevelID < 20)
			return Random.Range(1, 4);

		if (LevelManager.currentLevelID < 30)
			return Random.Range(1, 5);

		return Random.Range(1, 6);
	}

	private float GetMinTrainsAmount()
	{
		// Grows by 0.005 per level: level 20 gives 0.20, and the value is capped at 0.45 from
		// level 70.
		return Mathf.Clamp(0.10f + 0.01f * (LevelManager.currentLevelID * 0.50f), 0.10f, 0.45f);
	}
	private float GetMaxTrainsAmount()
	{
		// Level 0 gives 0.10, which is raised to the 0.20 floor; the value reaches the 0.66 cap at
		// level 16.
		return Mathf.Clamp(0.10f + 0.01f * (LevelManager.currentLevelID * 3.50f), 0.20f, 0.66f);
	}

	private float GetMinTrainsSpeed()
	{
		return Mathf.Clamp(35 * (LevelManager.currentLevelID*0.005f + 1f), 5, 80);
	}
	private float GetMaxTrainsSpeed()
	{
		// Level 0 gives 35 × 1.33 = 46.55; level 100 gives about 116.4, just under the 120 cap.
		return Mathf.Clamp(35 * ((LevelManager.currentLevelID * 0.015f + 1f) * 1.33f), 5, 120);
	}

	private bool GetMovingPlatformState()
	{
		return false;
	}

	private float GetParkingPlacesFillAmount()
	{
		if (LevelManager.currentLevelID == 0)
			return 0;

		// This is the float overload: level 5 draws from 5 to 100, which scales to 0.05 to 1.0.
		return Mathf.Clamp01(0.01f * Random.Range(LevelManager.currentLevelID, LevelManager.currentLevelID * 20f));
	}

	public Vector3 GetSceneCenterPos()
	{
		// Returns the center of the box around the platform positions, not their average, and
		// needs Awake to have filled the array.
		Bounds bounds = new Bounds(levelPlatforms[0].transform.position, Vector3.zero);
		for (int i = 1; i < levelPlatforms.Length; i++)
		{
			bounds.Encapsulate(levelPlatforms[i].transform.position);
		}

		return bounds.center;
	}


	public int GetCarsAmountInAllPlatform()
	{
		int amount = 0;

		for (int i = 0; i < levelPlatforms.Length; i++)
		{
			amount += levelPlatforms[i].parking.myParkingSize;
		}

		return amount;
	}


}
