/*
 * Slides a powerup along x, wrapping across ±maxPosX in the 3D version and bouncing between those
 * limits otherwise, while its first child spins and, in 2D, pulses in scale. When an object whose
 * name contains Ball hits it, a triple powerup clones that object twice and a bigger one enlarges
 * it. The powerup then deactivates itself.
 */
using UnityEngine;

public class FallingBallPowerup : MonoBehaviour {

	public float maxPosX = 11.6f;

	float currentSpeedX = 4;

	Transform trans;
	Vector3 currentPos;

	public Type type;

	Transform rotateTrans;

	Vector3 rotSpeed = new Vector3(0f, 0f, 70f);

	Vector3 scale0 = new Vector3(0.8f, 0.8f, 0.8f);
	Vector3 scale1 = new Vector3(1f, 1f, 1f);

	float factor;
	float factorDelta = 1.25f;

	public bool version3D;

	public float startSpeed = 12;

	void Start () {	
		currentSpeedX = startSpeed;

		trans = transform;
		currentPos = trans.position;

		factor = 0;

		rotateTrans = trans.GetChild(0);
	}
	
	void Update() {
		currentPos.x += currentSpeedX * Time.deltaTime;

		if(version3D) {
			// Speed never flips in the 3D version, so the sign of startSpeed picks the wrap
			// direction.
			if(startSpeed > 0) {
				if(currentPos.x > maxPosX) {
					currentPos.x = -maxPosX;
				} 
			} else {
				if(currentPos.x < -maxPosX) {
					currentPos.x = maxPosX;
				} 
			}
		}
		else {
			if(currentPos.x >= maxPosX) {
				currentPos.x = maxPosX;
				currentSpeedX = -Mathf.Abs(currentSpeedX);
			}
			else if(currentPos.x <= -maxPosX) {
				currentPos.x = -maxPosX;
				currentSpeedX = Mathf.Abs(currentSpeedX);
			}
		}

		trans.position = currentPos;

		// factor ping-pongs between 0 and 1 at 1.25 per second, one full pulse every 1.6 seconds.
		factor += factorDelta * Time.deltaTime;
		if(factor >= 1) {
			factor = 1f;
			factorDelta = -Mathf.Abs(factorDelta);
		} else if(factor <= 0) {
			factor = 0;
			factorDelta = Mathf.Abs(factorDelta);
		}

		if(version3D) {
			rotateTrans.Rotate(0, 0, -33f * Time.deltaTime);
		}
		else {
			rotateTrans.localScale = Vector3.Lerp(scale0, scale1, factor);

			rotateTrans.Rotate(rotSpeed * Time.deltaTime);
		}
	}

	void OnCollisionEnter2D(Collision2D c) {
		GameObject go = c.collider.gameObject;

		if(go.name.Contains("Ball")) {
			switch(type) {
				case Type.triple:
					Instantiate(go);
					Instantiate(go);

				break;

				case Type.bigger:
					go.GetComponent<FallingBall>().Bigger(true);
				break;
			}

			gameObject.SetActive(false);
		}
	}

	public enum Type {
		triple, bigger
	}
}
