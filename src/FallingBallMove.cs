/*
 * Moves each object in transToMove toward its own path point at constant speed, advancing its
 * target index on arrival so the group travels the cached path in order. Start stores the path
 * point positions and hides their markers. Past the last point the index wraps to 0; in respawn
 * mode the object also jumps to point 0 and heads for point 1, while loop mode lets it travel back
 * to point 0.
 */
using UnityEngine;

public class FallingBallMove : MonoBehaviour {

	public MoveType moveType;

	public Transform[] transToMove;

	public int[] moveToPointIndex;
	
	public Transform[] pathPoints;

	public float speed;

	Vector3[] pathPointsPositions;

	float[] distanceToNext;

	public bool debug;

	void Start() {
		pathPointsPositions = new Vector3[pathPoints.Length];
		for(int i = 0; i < pathPointsPositions.Length; i++) {
			pathPointsPositions[i] = pathPoints[i].position;
			pathPoints[i].gameObject.SetActive(false);
		}

		distanceToNext = new float[transToMove.Length];
		for(int i = 0; i < transToMove.Length; i++) {
			if(i < transToMove.Length - 1)
				distanceToNext[i] = Vector2.Distance(transToMove[i].position, transToMove[i + 1].position);
			else
				distanceToNext[i] = Vector2.Distance(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]]) + Vector2.Distance(transToMove[0].position, pathPointsPositions[0]);
		}
	}
	
	void Update () {
		for(int i = 0; i < transToMove.Length; i++) {
			transToMove[i].position = Vector3.MoveTowards(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]], speed * Time.deltaTime);
		
			// Comparing to zero works because MoveTowards lands exactly on the target once a step
			// covers the rest.
			if(Vector3.Distance(transToMove[i].position, pathPointsPositions[moveToPointIndex[i]]) <= 0) {			
				moveToPointIndex[i]++;

				if(moveToPointIndex[i] >= pathPointsPositions.Length) {
					moveToPointIndex[i] = 0;

					switch(moveType) {
						case MoveType.loop:
						break;
							
						case MoveType.respawn:
							transToMove[i].position = pathPointsPositions[moveToPointIndex[i]];
							moveToPointIndex[i]++;
						break;
					}
				}
			}
		}
	}

	int GetNextIndex(int index) {
		if(index < transToMove.Length - 1)
			return index + 1;
		
		return 0;
	}

	void SynchroniseDistance(int transIndex) {
		// Places the object on the line through it and the next one, distanceToNext from the next,
		// then corrects the following pair likewise if its spacing is off by more than 0.5.
		Vector3 delta = (transToMove[GetNextIndex(transIndex)].position - transToMove[transIndex].position).normalized * distanceToNext[transIndex];
		transToMove[transIndex].position = transToMove[GetNextIndex(transIndex)].position + delta;
		if(Mathf.Abs(Vector3.Distance(transToMove[GetNextIndex(transIndex)].position, transToMove[GetNextIndex(GetNextIndex(transIndex))].position) - distanceToNext[GetNextIndex(transIndex)]) > 0.5f) {
			Debug.LogError("dist next to nextnext: " + Mathf.Abs(Vector3.Distance(transToMove[GetNextIndex(transIndex)].position, transToMove[GetNextIndex(GetNextIndex(transIndex))].position) - distanceToNext[GetNextIndex(transIndex)]));
			delta = (transToMove[GetNextIndex(GetNextIndex(transIndex))].position - transToMove[GetNextIndex(transIndex)].position).normalized * distanceToNext[GetNextIndex(transIndex)];
			transToMove[GetNextIndex(transIndex)].position = transToMove[GetNextIndex(GetNextIndex(transIndex))].position + delta;
		}
	}

	public enum MoveType {
		respawn,
		loop
	}
}
