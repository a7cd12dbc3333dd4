/*
 * Pulses the object's scale between minScale times its captured scale and the full scale, using
 * unscaled time so pausing does not stop it.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
	Transform trans;
	Vector3 s1;
	Vector3 s0;
	float factor;
	float targetFactor;
	bool initialized = false;
	public float minScale = 0.9f;
	public float speed = 1;

	void Awake()
	{
		if (initialized == false) Init();
	}

	void Init()
	{
		trans = transform;
		s1 = trans.localScale;
		// For example, minScale 0.9 and a scale of (2,2,2) give (1.8,1.8,1.8).
		s0 = minScale * s1;
		initialized = true;
	}

	void Update()
	{
		// Exact comparison works because MoveTowards lands exactly on the target.
		if (factor == targetFactor)
		{
			if (targetFactor == 1)
				targetFactor = 0;
			else
				targetFactor = 1;
		}

		// A speed of 1 makes each half-pulse take one second.
		factor = Mathf.MoveTowards(factor, targetFactor, Time.unscaledDeltaTime * speed);
		trans.localScale = Vector3.Lerp(s0, s1, factor);
	}

	public void Enable()
	{
		if (initialized == false)
			Init();
		targetFactor = 0;
		factor = 0;
		this.enabled = true;
	}

	public void Disable()
	{
		if (initialized == false)
			Init();
		this.enabled = false;
		trans.localScale = s1;
	}
}
