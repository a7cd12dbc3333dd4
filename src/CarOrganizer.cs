/*
 * A trigger volume that sends each eligible car passing through it to its own transform, tagging
 * it with the next chunk number. It also registers with GameManager's run event in Start and
 * removes itself in OnDestroy.
 */
using UnityEngine;

public class CarOrganizer : MonoBehaviour {

	private const int maxIndex = 9;

	private Transform trans;

	public int myChunk = 0;

	public Transform Trans
	{
		get
		{
			if (trans == null)
				trans = transform;
			return trans;
		}
	}

	void Start() {
		GameManager.Instance.OnGameRun += HandleGameRun;
	}

	void OnDestroy() {
		// The manager may already be gone during teardown, so the handler is removed only while an
		// instance exists.
		if(GameManager.Instance != null)
			GameManager.Instance.OnGameRun -= HandleGameRun;
	}

	private void HandleGameRun() {
	}

	private void OnTriggerEnter(Collider c) {
		Car car = c.GetComponent<Car>();
		if(car != null && car.AbleToGetCoin()) {
			car.LerpToTransform(Trans, myChunk + 1);
		}
	}
}
