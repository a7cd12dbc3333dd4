/*
 * Counts points for the current level: AddPoint adds one, and the count returns to zero each time
 * LevelManager starts loading a level.
 */
using UnityEngine;

public class PointsManager : MonoBehaviour
{
	private static PointsManager instance;
	public static PointsManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(PointsManager)) as PointsManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] PointsManager not found!");
				}
			}
			return instance;
		}
	}

	public int points;

	void Start()
	{
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
	}

	private void HandleLevelLoadStarts()
	{
		points = 0;
	}

	public void AddPoint()
	{
		points++;
	}
}
