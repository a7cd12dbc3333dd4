/*
 * Moves the obstacle sideways at a constant speed and bounces it between -maxPosX and maxPosX by
 * clamping x and flipping the speed's sign. In 3D mode it hides the sprite, spins a child mesh in
 * step with the speed and eases the trail's scale toward the current direction; otherwise it
 * mirrors the whole transform. Start caches the transform and children that Update relies on.
 */
using UnityEngine;

[SelectionBase]
public class FallingBallObstacle : MonoBehaviour {

	public float maxPosX = 11.6f;
	public float startSpeed = 10f;

	float currentSpeedX = 4;

	Transform trans;
	Vector3 currentPos;

	float trailScaleFactor = 1.5f;

	public bool version3D;

	Transform object3D;
	Transform trailParent;
	Vector3 trailParentTargetScale;

	bool staticObstacle;

	void Start () {	
		// A start speed of exactly zero makes the obstacle static: it spins at a fixed rate and
		// its trail is shrunk to zero.
		staticObstacle = startSpeed == 0;
		currentSpeedX = startSpeed;

		trans = transform;
		currentPos = trans.position;

		if(version3D) {
			object3D = trans.GetChild(0);
			// When the first child is inactive, the mesh is the second child and the trail the
			// third.
			if(!object3D.gameObject.activeSelf) {
				object3D = trans.GetChild(1);
				trailParent = trans.GetChild(2);
			} else {
				trailParent = trans.GetChild(1);
			}

			GetComponent<SpriteRenderer>().enabled = false;

			trailParentTargetScale = trailParent.localScale;

			if(staticObstacle)
				trailParent.localScale = Vector3.zero;
			else if(startSpeed < 0) {
				// A negative start speed mirrors the trail on x, e.g. scale (1,1,1) becomes
				// (-1,1,1).
				trailParentTargetScale.x *= -1;
				trailParent.localScale = trailParentTargetScale;
			}
		}

		GameManager.Instance.OnGameContinue += HandleGameContinue;
	}

	void OnDestroy() {
		if(GameManager.Instance) {
			GameManager.Instance.OnGameContinue -= HandleGameContinue;
		}
	}

	void HandleGameContinue ()
	{
		// When the game continues, the obstacle is removed if its child mesh is currently visible.
		if(GetComponentInChildren<MeshRenderer>().isVisible)
			Destroy(gameObject);
	}

	void Update() {
		currentPos.x += currentSpeedX * Time.deltaTime;

		if(version3D) {
			if(staticObstacle) {
				object3D.Rotate(0, 0, -33f * 10f * Time.deltaTime);
			} else {
				object3D.Rotate(0, 0, currentSpeedX * -33f * Time.deltaTime);

				if(currentPos.x >= maxPosX) {
					currentPos.x = maxPosX;
					currentSpeedX = -Mathf.Abs(currentSpeedX);
					trailParentTargetScale = new Vector3(-1f, 1f, 1f);
				}
				else if(currentPos.x <= -maxPosX) {
					currentPos.x = -maxPosX;
					currentSpeedX = Mathf.Abs(currentSpeedX);
					trailParentTargetScale = new Vector3(1f, 1f, 1f);
				}

				// The lerp factor is 1.5 times deltaTime (0.025 at 60 fps), so the trail flips
				// gradually after a bounce instead of at once.
				trailParent.localScale = Vector3.Lerp(trailParent.localScale, trailParentTargetScale, trailScaleFactor * Time.deltaTime);
			}
		}
		else {
			if(currentPos.x >= maxPosX) {
				currentPos.x = maxPosX;
				currentSpeedX = -Mathf.Abs(currentSpeedX);
				trans.localScale = new Vector3(-1f, 1f, 1f);
			}
			else if(currentPos.x <= -maxPosX) {
				currentPos.x = -maxPosX;
				currentSpeedX = Mathf.Abs(currentSpeedX);
				trans.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		// Only x is ever changed, so y and z keep their starting values.
		trans.position = currentPos;
	}
}
