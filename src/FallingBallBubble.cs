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
		if (this.mainMeshToDisableObject == null)
		{
			this.mainMeshToDisableObject = base.transform.GetChild(2).gameObject;
		}
		if (this.mainMeshObject == null)
		{
			this.mainMeshObject = base.transform.GetChild(1).gameObject;
		}
		this.mainMeshToDisableTrans = this.mainMeshToDisableObject.transform;
		this.collider = base.GetComponent<Collider2D>();
		this.Unmark(false);
	}

	public bool IsMarked
	{
		get
		{
			return this.mainMeshToDisableObject.activeSelf;
		}
	}

	public void Mark()
	{
		this.mainMeshToDisableObject.SetActive(true);
		this.mainMeshObject.SetActive(false);
		this.unmarkTime = Time.time + 0.166f;
		base.enabled = true;
	}

	public void Unmark(bool hard = false)
	{
		if (this.disabled)
		{
			return;
		}
		this.mainMeshToDisableObject.SetActive(false);
		this.mainMeshObject.SetActive(true);
		base.enabled = false;
	}

	private void Update()
	{
		if (Time.time > this.unmarkTime)
		{
			this.Unmark(false);
		}
	}

	public void Disable()
	{
		if (this.disabled)
		{
			return;
		}
		if (!this.IsMarked)
		{
			this.Mark();
		}
		this.disabled = true;
		base.StartCoroutine("DisableCor");
	}

	private IEnumerator DisableCor()
	{
		this.collider.enabled = false;
		float factor = 0f;
		float speed = 4f;
		do
		{
			this.mainMeshToDisableTrans.Translate(0f, 0f, 80f * Time.deltaTime, Space.World);
			yield return null;
			factor += speed * Time.deltaTime;
			if (speed > 0.66f)
			{
				speed -= 9f * Time.deltaTime;
			}
		}
		while (factor < 1f);
		base.gameObject.SetActive(false);
		yield break;
	}
}
