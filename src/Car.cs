/*
 * Drives one pooled car through its moves: driving toward an assigned parking place and drifting
 * into it, turning and speeding out to an exit point, gliding into a queue slot, and moving onto
 * an organizer transform. Init must run first to cache components and share one stoplight material
 * across all bodies, then SetCarBody chooses the visible body, then Go or SetInQueue starts
 * motion. Update moves the car according to the current State and draws skidmarks while they are
 * on. Parking reports through OnCarPark, and a train collision ends the game.
 */
using UnityEngine;
using System;
using System.Collections;

public class Car : MonoBehaviour {
	public bool used;

	private Transform trans;
	private Transform placeTrans;

	private float speed;

	private float startRotateTrigger = 10f;
	private float startPositionTrigger = 5f;

	public enum State {
		forward,
		lerpPositionAndRotationToParkingPlace,

		lerpRotationToExit,
		exitForwardToExitPoint,

		lerpToSpawnPoint,
		lerpToQueuePos,
		lerpToTransformCorutine,
	}

	public State state = State.forward;

	private float lerpSpeed = 6f;
	private float currentLerpSpeed = 0f;

	private GameObject go;

	public bool debug = false;
	public bool waitForExit = false;

	public Action<Car> OnCarPark;

	public Transform[] wheels;
	public Transform[] skidmarksPoints;

	public Color stopLightOn;
	public Color stopLightOff;

	private Material myStopLightMaterial;
	public Transform body;

	public Transform carParent;
	public SpriteRenderer stopLightGlow;
	
	public float driftDistance = 4f;
	public float driftFactor = 20f;
	public float driftAngleR = 30f;
	public float driftAngleL = -30f;

	private Quaternion driftR;
	private Quaternion driftL;

	private bool bDriftR;

	private Quaternion ident = Quaternion.Euler(0, 0, 0);
	
	private Quaternion bodyR = Quaternion.Euler(11, -90, 0);
	private Quaternion bodyL = Quaternion.Euler(-11, -90, 0);

	private Quaternion bodyIdent = Quaternion.Euler(0, -90, 0);

	private CapsuleCollider carCollider;

	public string stoplightMaterialName = "CarStoplight";
	public string carMaterialName = "CarBody";

	private CarBody[] carBodys;

	private CarBody enabledBody;

	private Transform spawnPointTrans;

	private int carID = -1;

	private int[] skidmarksID;

	private bool showSkidmarks = false;
	private float skidmarkIntensity = 0;

	private bool enabledStopLight = false;

	private bool aimPlace = false;

	private Vector3 exitTargetPos;
	private Transform nextSpawnPoint;

	private float exitSpeedAcceleration = 16f;
	private float exitRotationSpeed;

	private Vector3 inQueuePos;
	private Quaternion inQueueRot;

	private float lerpToQueueSpeedFactorMultiplier;
	private float lerpToQueueSpeedFactorMultiplierAcceleration;

	/// <summary>
	/// Queue approach speed factors indexed by queue position; the last entry is used for any index
	/// past the table.
	/// </summary>
	private float[] speedMultiplierByIndex = new float[5] {8f, 9f, 10f, 11f, 50f};

	public int CoinMultiplier {
		get {
			return enabledBody.myCoinMultiplier;
		}
	}

	public void Init(){
		if(debug){
			Debug.LogError("Init");
		}
		carCollider = GetComponent<CapsuleCollider>();

		driftR = Quaternion.Euler(0, driftAngleR, 0);
		driftL = Quaternion.Euler(0, driftAngleL, 0);

		trans = transform;
		go = gameObject;

		carBodys = new CarBody[body.childCount];
		for (int i = 0; i < carBodys.Length; i++) {
			carBodys[i] = body.GetChild(i).GetComponent<CarBody>();
			MeshRenderer m = carBodys[i].bodyTrans.GetComponent<MeshRenderer>();
			for(int j = 0; j < m.sharedMaterials.Length; j++){
				// Only the first stoplight material found is instanced from materials; every later
				// body gets that same instance in its shared materials, so one color change lights
				// every body.
				if(m.sharedMaterials[j].name.Contains(stoplightMaterialName)){
					if(myStopLightMaterial == null)
						myStopLightMaterial = m.materials[j];
					else{
						Material[] mats = m.sharedMaterials;
						mats[j] = myStopLightMaterial;
						m.sharedMaterials = mats;
					}
				}
			}
		}

		// enabledBody is still null unless SetCarBody ran earlier, and in that case
		// DisableStopLights returns without doing anything.
		DisableStopLights(true);
		DisableSkidmarks();

	}

	/// <summary>
	/// bodyID should index carBodys, because enabledBody becomes the body that SetBody switched on.
	/// The skidmark id array and the capsule collider are then sized from that body, so this must
	/// run before EnableSkidmarks or Go.
	/// </summary>
	public void SetCarBody(int bodyID) {
		carID = bodyID;
		for (int i = 0; i < carBodys.Length; i++) {
			carBodys[i].SetBody(i == bodyID);
			if(carBodys[i].bodyEnabled)
				enabledBody = carBodys[i];
		}
		skidmarksID = new int[enabledBody.wheelsTrans.Length];

		carCollider.center = new Vector3(0, 0, enabledBody.capsuleColliderCenterZ);
		carCollider.radius = enabledBody.capsuleColliderRadius;
		carCollider.height = enabledBody.capsuleColliderHeight;
	}
	
	public void Go(Transform _spawnPointTrans, Transform _placeTrans, float _speed) {
		if(debug){
			Debug.LogError("Go ::: " + name);
		}
		if(debug){
			Debug.LogError("GO ::: this.enabled = " + this.enabled + ", state = " + state);
		}
		spawnPointTrans = _spawnPointTrans;
		placeTrans = _placeTrans;
		speed = _speed;
		currentLerpSpeed = lerpSpeed;
		aimPlace = false;
		used = true;

		trans.rotation = spawnPointTrans.rotation;

		state = State.forward;

		DisableSkidmarks();
		DisableStopLights();

		carParent.localRotation = ident;
		body.localRotation = bodyIdent;

		carCollider.enabled = true;
		// Re-enabling the component restarts Update, which stops when the car parks or is
		// disabled.
		this.enabled = true;
		go.SetActive(true);

	}

	public void Disable(bool disableGameObject = true) {
		if(disableGameObject)
			go.SetActive(false);

		DisableSkidmarks();
		DisableStopLights();
		this.enabled = false;
		used = false;
		waitForExit = false;
		carCollider.enabled = false;
	}
	
	void Update(){
		switch(state){
			case State.lerpToSpawnPoint:
				trans.position = Vector3.MoveTowards(trans.position, spawnPointTrans.position, Time.deltaTime * 48);
				if(
					used && Vector3.Distance(trans.position, spawnPointTrans.position) < 0.1f
					) {
					state = State.forward;
				}

				break;

			case State.forward:
				trans.Translate(0, 0, speed * Time.deltaTime, Space.Self);
				// Within 10 units of the place, parking starts. The drift side comes from the dot
				// product: a positive value means the place faces toward the car's right.
				if(Vector3.Distance(trans.position, placeTrans.position) < startRotateTrigger) {
					state = State.lerpPositionAndRotationToParkingPlace;
					myStopLightMaterial.color = stopLightOn;
					EnableStopLights();
					EnableSkidmarks();
					bDriftR = Vector3.Dot(trans.right, placeTrans.forward) > 0;
					FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.carDrift, UnityEngine.Random.Range(0.3f, 0.4f), 1);

				}
				else if(aimPlace){
					// Before parking starts, AimPlace lets the car steer toward the place at up to
					// 60 degrees per second.
					trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(placeTrans.position - trans.position), Time.deltaTime * 60 * 1);
				}

			break;

			case State.lerpPositionAndRotationToParkingPlace:
				// Each frame closes a deltaTime * 6 share of the remaining gap, for example 10% at
				// 60 fps, so the car eases in and never lands exactly; the 0.03 snap below ends
				// the approach.
				trans.rotation = Quaternion.Lerp(trans.rotation, placeTrans.rotation, Time.deltaTime * lerpSpeed);
				trans.position = Vector3.Lerp(trans.position, placeTrans.position, Time.deltaTime * lerpSpeed);

				currentLerpSpeed += Time.deltaTime * 8f;

				// Farther than driftDistance, the car leans into the drift pose. Nearer, it either
				// snaps and finishes or eases back to the neutral pose.
				if(Vector3.Distance(trans.position, placeTrans.position) > driftDistance) {
					if(bDriftR){
						carParent.localRotation = Quaternion.Lerp(carParent.localRotation, driftR, Time.deltaTime * driftFactor);
						body.localRotation = Quaternion.Lerp(body.localRotation, bodyR, Time.deltaTime * driftFactor);
					}
					else{
						carParent.localRotation = Quaternion.Lerp(carParent.localRotation, driftL, Time.deltaTime * driftFactor);
						body.localRotation = Quaternion.Lerp(body.localRotation, bodyL, Time.deltaTime * driftFactor);
					}
				}else if(Vector3.Distance(trans.position, placeTrans.position) < 0.03f) {
					if(debug){
						Debug.LogError("currentLerpSpeed = " + currentLerpSpeed);
					}
					trans.position = placeTrans.position;
					trans.rotation = placeTrans.rotation;

					carParent.localRotation = ident;
					body.localRotation = bodyIdent;

					// Disabling the component stops Update, so the car stays parked until GoToExit
					// or SetInQueue re-enables it.
					this.enabled = false;
					waitForExit = true;
					DisableSkidmarks();
					DisableStopLights();
					if(OnCarPark != null)
						OnCarPark(this);

				}else{				
					carParent.localRotation = Quaternion.Lerp(carParent.localRotation, ident, Time.deltaTime * driftFactor * 0.5f);	
					body.localRotation = Quaternion.Lerp(body.localRotation, bodyIdent, Time.deltaTime * driftFactor);
				}
			break;

			case State.lerpRotationToExit:
			// While turning, speed grows by 3.2 per second but only up to 10% of the cannon speed,
			// so the car turns almost in place.
			if(speed < CarsCannon.Instance.carsSpeed * 0.1f){
				speed += Time.deltaTime * exitSpeedAcceleration * 0.2f;
			}

				trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(exitTargetPos - trans.position), Time.deltaTime * exitRotationSpeed);

				trans.Translate(0, 0, speed * Time.deltaTime, Space.Self);

				// Once the heading is within 0.25 degrees of the exit direction, it snaps to face
				// the exit and then only drives straight, accelerating 16 per second up to the
				// full cannon speed.
				if(Quaternion.Angle(trans.rotation, Quaternion.LookRotation(exitTargetPos - trans.position)) < 0.25f){
					trans.rotation = Quaternion.LookRotation(exitTargetPos - trans.position);
					state = State.exitForwardToExitPoint;
				}	
			break;
			
			case State.exitForwardToExitPoint:
			if(speed < CarsCannon.Instance.carsSpeed){
				speed += Time.deltaTime * exitSpeedAcceleration;
			}
				trans.Translate(0, 0, speed * Time.deltaTime, Space.Self);
			break;

		case State.lerpToQueuePos:
			float distanceToQueuePos = Vector3.Distance(trans.position, inQueuePos);

			// Unscaled time keeps queue motion going even when the time scale is zero. Beyond 10
			// units the car moves at a constant rate, for example 6 * 8 = 48 units per second for
			// index 0, or 6 * 50 = 300 for index 4 and above. Closer in, it eases exponentially
			// and stops being adjusted inside 0.1.
			if (distanceToQueuePos > 10)
			{
				trans.position = Vector3.MoveTowards(trans.position, inQueuePos, Time.unscaledDeltaTime * lerpSpeed * lerpToQueueSpeedFactorMultiplier);
				lerpToQueueSpeedFactorMultiplier += Time.unscaledDeltaTime * lerpToQueueSpeedFactorMultiplierAcceleration;
				trans.rotation = Quaternion.Lerp(trans.rotation, inQueueRot, Time.unscaledDeltaTime * lerpSpeed * 6);
			}
			else if (distanceToQueuePos > 0.1f)
			{
				if (distanceToQueuePos < 1.33f)
				{
					EnableStopLights();
				}

				trans.position = Vector3.Lerp(trans.position, inQueuePos, Time.unscaledDeltaTime * lerpSpeed);
				trans.rotation = Quaternion.Lerp(trans.rotation, inQueueRot, Time.unscaledDeltaTime * lerpSpeed * 2);
			}
			break;
		}


		if(showSkidmarks){
			// AddSkidMark returns the id of the mark segment it extended, and that id is passed
			// back the next frame. EnableSkidmarks resets each id to -1 so new strips begin.
			for(int i = 0; i < skidmarksID.Length; i++){
				skidmarksID[i] = Skidmarks.Instance.AddSkidMark(enabledBody.wheelsTrans[i].position, skidmarkIntensity, skidmarksID[i]);
			}
			if(skidmarkIntensity < 1) {
				// Intensity starts at 0.1 and reaches 1 after about 0.15 seconds.
				skidmarkIntensity += Time.deltaTime * 6;
			}
		}
	}

	private void EnableSkidmarks() {
		showSkidmarks = true;
		skidmarkIntensity = 0.1f;
		for(int i = 0; i < skidmarksID.Length; i++){
			skidmarksID[i] = -1;
		}
	}

	private void DisableSkidmarks() {
		showSkidmarks = false;
	}

	private void EnableStopLights() {
		if(enabledStopLight){
			return;
		}
		enabledStopLight = true;
		if(enabledBody.glowObject != null){
			enabledBody.glowObject.SetActive(true);
		}
		myStopLightMaterial.color = stopLightOn;
	}

	private void DisableStopLights(bool force = false) {
		// Returns when the lights are already off and no force is given, or when no body has been
		// chosen yet.
		if(!enabledStopLight && !force || enabledBody == null){
			return;
		}
		enabledStopLight = false;
		if(enabledBody.glowObject != null){
			enabledBody.glowObject.SetActive(false);
		}

		myStopLightMaterial.color = stopLightOff;
	}

	private void OnCollisionEnter(Collision c){
		// Train contact matters only while driving forward. An active train destroys the car,
		// shows an explosion, ends the game and counts the crash.
		if(state == State.forward){
			Train t = c.collider.GetComponentInParent<Train>();

			if(t != null){
				if(t.enabledTrain){
					Disable();
					ExplosionManager.Instance.ShowExplosion(trans.position, 1);
					GameManager.Instance.GameOver();
					NearMissAnimManager.Instance.CancelNearMiss();
					CarsCannon.Instance.crashedCars ++;
				}
			}
		}
	}

	private void OnTriggerEnter(Collider c){
		// A trigger overlap with an active train while driving forward counts as a near miss
		// rather than a crash.
		if(state == State.forward){
			Train t = c.GetComponentInParent<Train>();

			if(t != null){
				if(t.enabledTrain){
					NearMissAnimManager.Instance.ShowNearMiss();
				}
			}
		}
	}

	public void AimPlace() {
		aimPlace = true;
	}

	public void GoToExit(Transform exitPoint, Transform _nextSpawnPoint) {
		used = false;
		waitForExit = false;
		// The exit starts at 2% of the cannon speed. placeTrans is reused as the exit point.
		speed = CarsCannon.Instance.carsSpeed * 0.02f;
		placeTrans = exitPoint;
		nextSpawnPoint = _nextSpawnPoint;

		state = State.lerpRotationToExit;

		DisableStopLights();
		DisableSkidmarks();

		exitTargetPos = placeTrans.position;

		exitRotationSpeed = -48 * Vector3.Distance(trans.position, exitTargetPos) + 720;
		exitRotationSpeed = Mathf.Clamp(exitRotationSpeed, 120, 1000);
		exitRotationSpeed = 120;


		this.enabled = true;
	}


	/// <summary>
	/// A car whose component is disabled, for example a parked one, is placed at the slot at once
	/// instead of moving there. faster doubles the speed factor taken from the table.
	/// </summary>
	public void SetInQueue(Vector3 pos, Quaternion rot, int indexInQueue, bool force = false, bool faster = false) {

		if(!this.enabled){
			force = true;
		}

		float _lerpToQueueSpeedFactorMultiplier = speedMultiplierByIndex[speedMultiplierByIndex.Length - 1];
		if (indexInQueue < speedMultiplierByIndex.Length )
			_lerpToQueueSpeedFactorMultiplier = speedMultiplierByIndex[indexInQueue];
		if (faster)
			_lerpToQueueSpeedFactorMultiplier *= 2f;
		lerpToQueueSpeedFactorMultiplier = _lerpToQueueSpeedFactorMultiplier;
		lerpToQueueSpeedFactorMultiplierAcceleration = 0;

		inQueuePos = pos;
		inQueueRot = rot;
		state = State.lerpToQueuePos;

		DisableSkidmarks();
		EnableStopLights();

		carParent.localRotation = ident;
		body.localRotation = bodyIdent;

		if(force){
			trans.position = pos;
			trans.rotation = rot;
		}

		this.enabled = true;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// False while the car is parked and disabled, while it is parking, or while it is already
	/// moving onto an organizer.
	/// </summary>
	public bool AbleToGetCoin() {
		if (!enabled)
			return false;
		if (state == State.lerpPositionAndRotationToParkingPlace)
			return false;
		if (state == State.lerpToTransformCorutine)
			return false;
		return true;
	}

	/// <summary>
	/// The collider is turned off and any earlier coroutine is stopped, so only one move toward a
	/// transform runs at a time.
	/// </summary>
	public void LerpToTransform(Transform t, int chunkID) {
		carCollider.enabled = false;
		state = State.lerpToTransformCorutine;
		StopAllCoroutines();
		StartCoroutine(LerpToTransformCor(t, chunkID));
	}

	private IEnumerator LerpToTransformCor(Transform t, int chunkID) {
		float speed = 25;
		do {
			trans.position = Vector3.MoveTowards(trans.position, t.position, Time.unscaledDeltaTime * speed);
			// Each Euler component moves at up to 25 degrees per second, while the position moves
			// at 25 units per second.
			trans.rotation = Quaternion.Euler(Vector3.MoveTowards(trans.rotation.eulerAngles, t.rotation.eulerAngles, Time.unscaledDeltaTime * speed));
			yield return null;
			// Checked after each frame, so a state change made elsewhere, such as SetInQueue,
			// cancels the move.
			if(state != State.lerpToTransformCorutine)
				yield break;

		}
		while(Vector3.Distance(trans.position, t.position) > 0.1f);

		// The car hands itself to the next queue only when it gets within 0.1 of the target.
		CarsCannon.Instance.AddToNextQueue(this, chunkID);
	}
}
