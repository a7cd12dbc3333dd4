/*
 * Pools explosion effects. Awake collects every child, caches its particle systems and deactivates
 * it. ShowExplosion then moves the next child, in round-robin order, to the given position and
 * replays its particles.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
	private static ExplosionManager instance;
	public static ExplosionManager Instance
	{
		get
		{
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] ExplosionManager not found!");
				}
			}
			return instance;
		}
	}

	//every child is one pooled explosion holding ParticleSystems, taken in turn
	private Transform[] explosions;
	private ParticleSystem[][] explosionParticles;
	private int explosionIndex;

	private void Awake()
	{
		explosions = new Transform[transform.childCount];
		explosionParticles = new ParticleSystem[explosions.Length][];
		for(int i = 0; i < explosions.Length; i++)
		{
			explosions[i] = transform.GetChild(i);
			// Passing true includes inactive objects, so systems under disabled children are found
			// too.
			explosionParticles[i] = explosions[i].GetComponentsInChildren<ParticleSystem>(true);
			explosions[i].gameObject.SetActive(false);
		}
	}

	//type: the kind of explosion; every kind is served by the one pool
	public void ShowExplosion(Vector3 pos, int type)
	{
		// The index wraps before use. With 3 children, calls take 0, 1, 2, 0 and so on, and the
		// oldest explosion restarts even if it is still playing.
		if(explosionIndex >= explosions.Length)
		{
			explosionIndex = 0;
		}
		int index = explosionIndex++;

		explosions[index].position = pos;
		explosions[index].gameObject.SetActive(true);
		ParticleSystem[] particles = explosionParticles[index];
		for(int i = 0; i < particles.Length; i++)
		{
			// Stop and Clear before Play make a reused explosion start fresh instead of adding to
			// leftover particles.
			particles[i].Stop();
			particles[i].Clear();
			particles[i].Play();
		}
	}
}
