/*
 * A physics brick that can be marked as a bomb. While it is marked, pressing E pushes every
 * rigidbody within radius away with an impulse and then deactivates the brick.
 */
using UnityEngine;

public class Brick : MonoBehaviour {

	public bool bomb;
	public float power = 20.0f;
	public float radius = 5.0f;
	public float upForce = 1.0f;

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.E))
		{
			if (bomb)
				Detonate();
		}

	}

	public void MarkAsBomb()
	{
		GetComponent<Renderer>().material.color = Color.red;
		bomb = true;
	}

	void Detonate()
	{
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders)
		{
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			
			if (rb != null)
				rb.AddExplosionForce(power, explosionPos, radius, upForce,ForceMode.Impulse);
		}

		// Deactivation stops Update, so each brick detonates only once unless it is reactivated.
		gameObject.SetActive (false);

	}
}
