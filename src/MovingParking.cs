/*
 * Bobs an object between pos0 and pos1 and recolours its second material as it passes a threshold.
 * Init caches the transform and material and subscribes to the game-run event; that event enables
 * the component, so Init must run before Update.
 */
using UnityEngine;

public class MovingParking : MonoBehaviour {

	public Vector3 pos0=new Vector3(0,0,0);
	public Vector3 pos1=new Vector3(0,0.049f,0);

	float factor,targetFactor;

	public float speed=1;

	Transform trans;
	Material myMat;
	Color c0,c1;

	bool allowToSetC1;

	void Start(){
		enabled = false;
	}

	public void Init(){
		trans = transform;
		myMat = GetComponent<Renderer>().materials[1];
		c0 = GetComponent<Renderer> ().materials [0].color;
		c1 = myMat.color;
		allowToSetC1 = true;

		GameManager.Instance.OnGameRun += HandleGameRun;
	}

	void OnDestroy(){
		if (GameManager.Instance) {
			GameManager.Instance.OnGameRun -= HandleGameRun;
		}

	}

	void HandleGameRun ()
	{
		enabled = true;
	}

	void Update() {

		// At either end the target flips, so factor ping-pongs between 0 and 1 at speed units per
		// unscaled second.
		if (factor == targetFactor) {
			if (targetFactor == 1) {
				targetFactor = 0;
			}else{
				targetFactor = 1;
			}
		}

		factor = Mathf.MoveTowards (factor, targetFactor, Time.unscaledDeltaTime * speed);
		trans.localPosition = Vector3.Lerp (pos0, pos1, factor);


		// The flag makes each colour swap happen once per crossing of 0.2: c1 when rising above
		// it, the first material's colour when falling below.
		if (allowToSetC1) {
			if (factor > 0.2f) {
				allowToSetC1 = false;
				myMat.color=c1;
			}
		}else{
			if (factor < 0.2f) {
				allowToSetC1 = true;
				myMat.color=c0;
			}
		}


	}


}
