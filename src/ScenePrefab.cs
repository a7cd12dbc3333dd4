using ParkIt;
using UnityEngine;

public class ScenePrefab : MonoBehaviour
{
	//child of Platform.roadOut marking where the road out ends; its forward runs along the road
	private const string roadOutEndName = "End";

	public void Init(ScenePrefab previous)
	{
		if(previous == null)
		{
			return;
		}

		Transform roadOutEnd = previous.GetComponentInChildren<Platform>().roadOut.Find(roadOutEndName);
		if(roadOutEnd == null)
		{
			Debug.LogError("[GalmeLor] ScenePrefab: road out of " + previous.name + " has no " + roadOutEndName + "!");
			return;
		}

		//this chunk's car spawn point (level with the chunk, facing its forward) goes to the end of the previous road out
		Transform spawnPoint = GetComponentInChildren<Platform>().carSpawnPoint;
		transform.rotation = roadOutEnd.rotation;
		transform.position += roadOutEnd.position - spawnPoint.position;
	}
}
