/*
 * Hands out the GameOverParticle components under this object, inactive ones included, in
 * round-robin order. After the last one it starts again at the first, so a caller may get one that
 * is still in use.
 */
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
		particles = GetComponentsInChildren<GameOverParticle>(true);
	}

	public GameOverParticle GetGameOverParticle()
	{
		if(particleIndex >= particles.Length)
		{
			particleIndex = 0;
		}
		return particles[particleIndex++];
	}
}
