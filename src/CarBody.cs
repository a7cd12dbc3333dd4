/*
 * Holds one interchangeable car body's visuals, wheel points, collider dimensions and coin
 * multiplier. It remembers the body's original parent and local pose, whether in Awake or in the
 * first SetBody, whichever comes first. Enabling restores that pose and hides the glow. Disabling
 * moves the body under disabledBodyParent and deactivates it. Car.SetCarBody switches bodies
 * through SetBody.
 */
using UnityEngine;

public class CarBody : MonoBehaviour
{
	public Transform bodyTrans;
	public Transform[] wheelsTrans;
	public Vector2 colliderSize;

	public float capsuleColliderHeight;
	public float capsuleColliderRadius;
	public float capsuleColliderCenterZ;

	public GameObject glowObject;
	
	public int myCoinMultiplier;
	
	private Vector3 myStartLocalPos;
	private Quaternion myStartLocalRot;
	
	private Transform myStartParent;
	
	private Transform trans;
	
	public Transform disabledBodyParent;

	private bool initialized;

	public bool bodyEnabled;

	void Awake()
	{
		if(!initialized)
			Init();
	}
	
		
	private void Init()
	{
		initialized = true;
		trans = transform;
		myStartParent = trans.parent;
		myStartLocalPos = trans.localPosition;
		myStartLocalRot = trans.localRotation;
	}

	public void SetBody(bool setEnabled)
	{
		if(!initialized)
			Init();

		if (setEnabled)
		{
			trans.parent = myStartParent;
			trans.localPosition = myStartLocalPos;
			trans.localRotation = myStartLocalRot;
			if(glowObject != null)
				glowObject.SetActive(false);
		}
		else
		{
			trans.parent = disabledBodyParent;
		}
		gameObject.SetActive(setEnabled);
		bodyEnabled = setEnabled;
	}
	


}
