/*
 * Bubbles switch between a normal mesh and a marked mesh that is shown while a ball is near. Mark
 * enables the component, so its Update reverts to the normal mesh 0.166 s later unless Mark is
 * called again. Disable locks the bubble in the marked state, turns off its collider and moves the
 * marked mesh away before deactivating the whole object.
 */
using System.Collections;
using UnityEngine;

[SelectionBase]
public class FallingBallBubble : MonoBehaviour
{
	private Collider2D collider;

	private Transform mainMeshToDisableTrans;

	public GameObject mainMeshObject;

	public GameObject mainMeshToDisableObject;

	private float unmarkTime;

	private bool disabled;

	private void Awake()
	{
		if (mainMeshToDisableObject == null)
		{
			// The default meshes come from child indices 2 and 1, so the bubble needs at least
			// three children.
			mainMeshToDisableObject = transform.GetChild(2).gameObject;
		}
		if (mainMeshObject == null)
		{
			mainMeshObject = transform.GetChild(1).gameObject;
		}
		mainMeshToDisableTrans = mainMeshToDisableObject.transform;
		collider = GetComponent<Collider2D>();
		Unmark(false);
	}

	public bool IsMarked
	{
		get
		{
			return mainMeshToDisableObject.activeSelf;
		}
	}

	public void Mark()
	{
		mainMeshToDisableObject.SetActive(true);
		mainMeshObject.SetActive(false);
		unmarkTime = Time.time + 0.166f;
		enabled = true;
	}

	public void Unmark(bool hard = false)
	{
		// Once disabled, the bubble stays marked while its removal runs.
		if (disabled)
		{
			return;
		}
		mainMeshToDisableObject.SetActive(false);
		mainMeshObject.SetActive(true);
		enabled = false;
	}

	private void Update()
	{
		if (Time.time > unmarkTime)
		{
			Unmark(false);
		}
	}

	public void Disable()
	{
		if (disabled)
		{
			return;
		}
		if (!IsMarked)
		{
			Mark();
		}
		disabled = true;
		StartCoroutine("DisableCor");
	}

	/// <summary>
	/// Factor rises by speed per second. Speed starts at 4 and drops by 9 per second until it is
	/// below 0.66, so the animation lasts about 0.6 s. Meanwhile the mesh moves along world z at 80
	/// units per second.
	/// </summary>
	private IEnumerator DisableCor()
	{
		collider.enabled = false;
		float factor = 0f;
		float speed = 4f;
		do
		{
			mainMeshToDisableTrans.Translate(0f, 0f, 80f * Time.deltaTime, Space.World);
			yield return null;
			factor += speed * Time.deltaTime;
			if (speed > 0.66f)
			{
				speed -= 9f * Time.deltaTime;
			}
		}
		while (factor < 1f);
		gameObject.SetActive(false);
	}
}
