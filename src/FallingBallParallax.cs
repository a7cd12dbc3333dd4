/*
 * SetFactor sets the local height between posY0 at 0 and posY1 at 1, keeping x and z from Start.
 */
using UnityEngine;

public class FallingBallParallax : MonoBehaviour {

	public float posY0;
	public float posY1;

	Transform trans;
	Vector3 p0;
	Vector3 p1;

	void Start () {
		trans = transform;
		p0 = trans.localPosition;
		p0.y = posY0;
		p1 = p0;
		p1.y = posY1;
	}

	public void SetFactor(float factor) {
		trans.localPosition = Vector3.Lerp(p0, p1, factor);
	}
}
