using UnityEngine;

public class GameOverParticle : MonoBehaviour
{
	public Transform trans;

	private ParticleSystem[] particles;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		if(trans == null)
		{
			trans = transform;
		}
		if(particles == null)
		{
			particles = GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	//stops and hides the particle, so that activating it again (OnEnable) plays it from the start
	public void Reset()
	{
		Init();
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].Stop();
			particles[i].Clear();
		}
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		Init();
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].Play();
		}
	}
}
