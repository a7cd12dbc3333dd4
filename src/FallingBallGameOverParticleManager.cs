using UnityEngine;

public class FallingBallGameOverParticleManager : MonoBehaviour
{
	private static FallingBallGameOverParticleManager instance;
	public static FallingBallGameOverParticleManager Instance
	{
		get
		{
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(FallingBallGameOverParticleManager)) as FallingBallGameOverParticleManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] FallingBallGameOverParticleManager not found!");
				}
			}
			return instance;
		}
	}

	private GameOverParticle[] particles;
	private int particleIndex;

	private void Awake()
	{
		if(particles == null)
		{
			particles = GetComponentsInChildren<GameOverParticle>(true);
		}
	}

	public GameOverParticle GetGameOverParticle()
	{
		if(particles == null)
		{
			particles = GetComponentsInChildren<GameOverParticle>(true);
		}
		if(particles.Length == 0)
		{
			Debug.LogError("[GalmeLor] FallingBallGameOverParticleManager has no GameOverParticle!");
			return null;
		}
		if(particleIndex >= particles.Length)
		{
			particleIndex = 0;
		}
		return particles[particleIndex++];
	}
}
