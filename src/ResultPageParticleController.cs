/*
 * Shows a looping particle effect on the result page. Enable caches each child's transform, start
 * position and ParticleSystem the first time it runs, then activates the object and starts
 * ParticlesCor. After an initial delay, the coroutine plays each child in turn at a random x, with
 * random real-time waits. Disable stops the coroutine and hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultPageParticleController : MonoBehaviour {

	ParticleSystem[] particles;
	Transform[] particlesTrans;
	Vector3[] particlesTransStartPos;
	public float particleShootDelay = 0.5f;


	public void Enable()
	{
		// The cache is built only once, so children added after the first Enable are not picked
		// up.
		if (particlesTrans == null)
		{
			particlesTrans = new Transform[transform.childCount];
			particlesTransStartPos = new Vector3[particlesTrans.Length];

			particles = new ParticleSystem[particlesTrans.Length];
			for (int i = 0; i < particlesTrans.Length; i++)
			{
				particlesTrans[i] = transform.GetChild(i);
				particlesTransStartPos[i] = particlesTrans[i].localPosition;
				particles[i] = particlesTrans[i].GetComponent<ParticleSystem>();
			}
		}

		gameObject.SetActive(true);
		StartCoroutine("ParticlesCor");
	}

	public void Disable()
	{
		StopCoroutine("ParticlesCor");
		gameObject.SetActive(false);
	}

	IEnumerator ParticlesCor()
	{
		yield return new WaitForSecondsRealtime(particleShootDelay);

		if (particles.Length == 0)
		{
			Debug.LogError("[GalmeLor] particles.Length==0 !");
			yield break;
		}

		while (true)
		{
			for (int i = 0; i < particles.Length; i++)
			{
				// The integer Range gives -3 to 3, so x lands on an even value from -6 to 6.
				particlesTransStartPos[i].x = Random.Range(-3, 4) * 2;
				particlesTrans[i].localPosition = particlesTransStartPos[i];

				particles[i].Play();
				// Each wait is 0.5 to 1.5 times the delay, so a delay of 0.5 gives 0.25 to 0.75
				// real seconds.
				yield return new WaitForSecondsRealtime(particleShootDelay * Random.Range(0.5f, 1.5f));
			}

			if (gameObject.activeSelf == false) break;
		}
	}

}
