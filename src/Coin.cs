/*
 * Collectible coin that a Car collects by entering its trigger, worth 1 or 10 times the car's
 * CoinMultiplier. Init places it and shows either the x1 or the x10 mesh. PickUp adds the coins,
 * plays a sound whose pitch climbs for rapid pickups, and runs PickUpCor, which fades a white
 * overlay and floats a "+N" label upward before Hide deactivates the object. Awake caches the
 * child hierarchy once, guarded by awaked, because Init calls it too.
 */
using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour
{
	/// <summary>
	/// Static, so the pitch climbs across different coins picked up in quick succession.
	/// </summary>
	static float coinSoundPitch = 1f;
	private Collider coll;
	private Transform trans;
	Transform fbxTrans;
	Transform txtTrans;
	TextMesh txtMesh;
	MeshRenderer x1FbxMesh;
	MeshRenderer x10FbxMesh;
	MeshRenderer x1WhiteFbxMesh;
	MeshRenderer x10WhiteFbxMesh;
	Material whiteMeshMaterial;
	Color white0;
	Color white1;
	Transform mainCameraTrans;
	public Vector3 rotSpeed;
	Vector3 txtTransStartLocalPos;
	Color txtMeshStartColor;
	Transform startParent;
	public bool used;
	public int chunkID;
	bool x10;
	bool awaked = false;
	Transform transformToTrack;
	static float lastPickupTime;

	/// <summary>
	/// Expects child 0 to hold the x1 and x10 meshes, each with a white overlay as its own first
	/// child, and child 1 to hold a TextMesh.
	/// </summary>
	void Awake ()
	{
		if(awaked)
			return;
		awaked = true;
		coll = GetComponent<Collider>();
		trans = transform;
		startParent = trans.parent;
		fbxTrans = trans.GetChild(0);
		txtTrans = trans.GetChild(1);
		x1FbxMesh = fbxTrans.GetChild(0).GetComponent<MeshRenderer>();
		x10FbxMesh = fbxTrans.GetChild(1).GetComponent<MeshRenderer>();
		x1WhiteFbxMesh = x1FbxMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
		x10WhiteFbxMesh = x10FbxMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
		// Both overlays share one material instance, so PickUpCor fades whichever one is shown by
		// setting a single color.
		whiteMeshMaterial = x1WhiteFbxMesh.material;
		x10WhiteFbxMesh.material = whiteMeshMaterial;
		white1 = Color.white;

		white0 = white1;
		white0.a = 0f;
		txtMesh = txtTrans.GetComponent<TextMesh>();
		txtTransStartLocalPos = txtTrans.localPosition;
		txtMeshStartColor = txtMesh.color;
		mainCameraTrans = Camera.main.transform;
		Hide();
	}

	public void ResetParent()
	{
		trans.parent = startParent;
	}

	/// <summary>
	/// The position overload clears transformToTrack, so tracking is set after that call.
	/// </summary>
	public void Init (Transform transToTrack, bool _x10, int _chunkID)
	{
		Init(transToTrack.position, Random.Range(0f, 360f), _x10, _chunkID);
		transformToTrack = transToTrack;
	}

	public void Init (Vector3 pos, float rotY, bool _x10, int _chunkID)
	{
		Awake();
		chunkID = _chunkID;
		x10 = _x10;
		x1FbxMesh.enabled = !x10;
		x10FbxMesh.enabled = x10;
		x1WhiteFbxMesh.enabled = false;
		x10WhiteFbxMesh.enabled = false;
		transformToTrack = null;
		fbxTrans.gameObject.SetActive(true);
		trans.position = pos;
		trans.rotation = Quaternion.Euler(0f, rotY, 0f);
		coll.enabled = true;
		enabled = true;
		txtTrans.localPosition = txtTransStartLocalPos;
		txtMesh.text = string.Empty;
		gameObject.SetActive(true);
		used = true;
	}

	public void PickUp(int carMultiplier)
	{
		coll.enabled = false;
		// An x10 coin picked up with multiplier 3 gives 30.
		int coins = 1;
		if(x10)
			coins *= 10;
		coins *= carMultiplier;
		// Pickups less than 0.2s apart raise the pitch by 0.0025 each, and a longer gap resets it
		// to 1. Five quick coins end at 1.01.
		if(Time.time - lastPickupTime < 0.2f)
		{
			coinSoundPitch += 0.0025f;
		}
		else
		{
			coinSoundPitch = 1f;
		}
		lastPickupTime = Time.time;
		FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.coin, 0.66f, coinSoundPitch);
		CurrencyManager.Instance.AddCoin(coins, true);
		txtMesh.text = "+" + coins;
		txtMesh.color = txtMeshStartColor;
		StartCoroutine("PickUpCor");
		// The coin is marked unused at once, while the animation is still playing.
		used = false;
	}

	/// <summary>
	/// The label rises 12 units per second in unscaled time. colorFactor starts at -1 and
	/// Color.Lerp clamps, so the overlay stays white for about 1/6s and is clear by about 1/3s.
	/// This phase ends after 13 units, roughly 1.08s.
	/// </summary>
	IEnumerator PickUpCor ()
	{
		whiteMeshMaterial.color = white1;
		if (x10)
		{
			x10FbxMesh.enabled = false;
			x10WhiteFbxMesh.enabled = true;
		}
		else
		{
			x1FbxMesh.enabled = false;
			x1WhiteFbxMesh.enabled = true;
		}
		Vector3 pos = txtTrans.position;
		float speed = 12f;
		float yTrigger = pos.y + 13f;
		// Points the label's forward axis away from the camera.
		txtTrans.rotation = Quaternion.LookRotation(txtTrans.position - mainCameraTrans.position);
		float colorSpeed = 6f;
		float colorFactor = -1f;
		do
		{
			pos.y += Time.unscaledDeltaTime * speed;
			txtTrans.position = pos;
			colorFactor += Time.unscaledDeltaTime * colorSpeed;
			whiteMeshMaterial.color = Color.Lerp(white1, white0, colorFactor);
			yield return null;
		} while(pos.y < yTrigger);
		if (x10)
		{
			x10WhiteFbxMesh.enabled = false;
		}
		else
		{
			x1WhiteFbxMesh.enabled = false;
		}
		Color targetColor = txtMeshStartColor;
		targetColor.a = 0f;
		// The label keeps rising while its alpha eases toward 0 by a frame-rate-dependent lerp.
		// The loop stops once alpha reaches 0.1 or below.
		do
		{
			pos.y += Time.unscaledDeltaTime * speed;
			txtTrans.position = pos;
			txtMesh.color = Color.Lerp(txtMesh.color, targetColor, Time.unscaledDeltaTime * speed);
			yield return null;
		} while(txtMesh.color.a > 0.1f);
		txtMesh.text = string.Empty;
		fbxTrans.gameObject.SetActive(false);
		Hide();
	}

	public void Hide()
	{
		used = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Uses unscaled time, so coins keep spinning and following when timeScale is 0.
	/// </summary>
	void Update()
	{
		if(transformToTrack != null)
		{
			trans.position = transformToTrack.position;
		}
		fbxTrans.Rotate(rotSpeed * Time.unscaledDeltaTime);
	}

	/// <summary>
	/// Only an enabled Car collects. PickUp disables the collider, so further trigger events stop.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		Car car = c.GetComponent<Car>();
		if (car != null && car.enabled)
		{
			PickUp(car.CoinMultiplier);
		}
	}
}
