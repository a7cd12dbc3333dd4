/*
 * Slides the first child from pos0 to pos1 as a repeating shine. The coroutine waits interval
 * seconds, then raises factor from 0 to 1 at speed per second, about 0.57 s at 1.75. Update lerps
 * the child by factor, and disabling parks factor at 1.
 */
using UnityEngine;
using System.Collections;

public class ButtonShine : MonoBehaviour {

	public Vector3 pos0;
	public Vector3 pos1;

	private Transform trans;
	private float factor = 0;

	public float interval = 2;
	public float speed = 1.75f;

	void Awake() {
		trans = transform.GetChild(0);
	}

	void OnEnable() {
		factor = 0;
		StartCoroutine("ShineCor");
	}

	void OnDisable() {
		StopCoroutine("ShineCor");
		factor = 1;
	}
	
	private IEnumerator ShineCor() {
		while(true) {
			yield return new WaitForSeconds(interval);
			factor = 0;
			do {
				factor += Time.deltaTime * speed;
				yield return null;
			}
			while(factor < 1);
		}
	}

	// Update is called once per frame
	void Update () {
		trans.localPosition = Vector3.Lerp(pos0, pos1, factor);
	}
}
