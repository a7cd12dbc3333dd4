/*
 * Drives the camera to follow a target transform each LateUpdate, easing position and rotation
 * toward per-state offsets. LevelManager and GameManager events switch the state and pick the
 * target from CarsCannon; Start subscribes to them and OnDestroy removes them. During a platform
 * transition, TransitionCor gates following through SET_POS and SET_ROT while the lerp rate
 * accelerates. On a win, after a short real-time delay, the camera glides to a fixed height above
 * the scene center, pitches to look straight down and uses the win fog distances.
 */
using UnityEngine;
using System.Collections;
using System;

public class FallingBallCamera : MonoBehaviour {

	public bool showDebug;

	Transform trans;
	public Transform targetTrans;

	float currentSpeed;

	public float fogStart;
	public float fogEnd;

	public Transform gradientParentTrans;

	public float fogStartGameWin;
	public float fogEndGameWin;

	Vector3 startPos;
	float startSpeed;
	Camera myCam;

	public State state;

	public float speed = 4f;
	/// <summary>
	/// deltaPos, deltaRot and stateSpeed are indexed by (int)state, so each needs one entry per
	/// State value, five in all.
	/// </summary>
	public Vector3[] deltaPos;
	public Vector3[] deltaRot;
	public float[] stateSpeed;

	public float transitCameraSpeedAcceleration = 4f;
	public float transitCameraDelay = 1f;
	float transitCameraSpeed;

	bool canShowDimmer;

	Quaternion quaternionDelta;

	public void SetMinPosY(float posY) {
	}

	void Start() {
		myCam = GetComponent<Camera>();
		startSpeed = speed;

		trans = transform;
		targetTrans = null;
		startPos = trans.position;

		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		LevelManager.Instance.OnLevelNextChunk += HandleLevelNextChunk;

		GameManager.Instance.OnGameOver += HandleGameOver;
		GameManager.Instance.OnGameWin += HandleGameWin;
		GameManager.Instance.OnGameRun += HandleLevelRun;
		GameManager.Instance.OnStartTransitToAnotherPlatform += HandleStartTransitionToAnotherPlatform;
		GameManager.Instance.OnEndTransitToAnotherPlatform += HandleEndTransitionToAnotherPlatform;

		currentSpeed = speed;
		quaternionDelta = Quaternion.Euler(-15, 0f, 0f);

		state = State.mainMenu;
	}

	private void OnDestroy() {
		if(GameManager.Instance != null) {
			GameManager.Instance.OnGameOver -= HandleGameOver;
			GameManager.Instance.OnGameWin -= HandleGameWin;
			GameManager.Instance.OnGameRun -= HandleLevelRun;
			GameManager.Instance.OnStartTransitToAnotherPlatform -= HandleStartTransitionToAnotherPlatform;
			GameManager.Instance.OnEndTransitToAnotherPlatform -= HandleEndTransitionToAnotherPlatform;
		}

		if(LevelManager.Instance != null) {
			LevelManager.Instance.OnLevelLoadStarts -= HandleLevelLoadStarts;
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
			LevelManager.Instance.OnLevelNextChunk -= HandleLevelNextChunk;
		}
	}


	void HandleStartTransitionToAnotherPlatform() {
		if(showDebug)
		Debug.LogError("Camera :: HandleStartTransitionToAnotherPlatform");

		if(CarsCannon.Instance.NextCameraTarget != null)
			targetTrans = CarsCannon.Instance.NextCameraTarget;
		else
			targetTrans = CarsCannon.Instance.CurrentCameraTarget;

		state = State.transitToNextChunk;

		// Seeds the transition lerp rate, which LateUpdate then raises by
		// transitCameraSpeedAcceleration per real second, e.g. from 2 with acceleration 4 it
		// reaches 4 after half a second.
		transitCameraSpeed = stateSpeed[(int)state];

		// Restarting by name resets the gate timing if a new transition begins before the last
		// ends; stopping by string works only for coroutines started by string.
		StopCoroutine("TransitionCor");
		StartCoroutine("TransitionCor");
	}

	/// <summary>
	/// Holds the camera still for transitCameraDelay real seconds, lets it follow for 6 seconds,
	/// then freezes it until another handler sets the flags.
	/// </summary>
	IEnumerator TransitionCor() {
		SET_POS = false;
		SET_ROT = false;
		yield return new WaitForSecondsRealtime(transitCameraDelay);
		SET_POS = true;
		SET_ROT = true;

		yield return new WaitForSecondsRealtime(6f);
		SET_POS = false;
		SET_ROT = false;
	}


	void HandleEndTransitionToAnotherPlatform() {
		if(showDebug)
		Debug.LogError("Camera :: HandleEndTransitionToAnotherPlatform");

		targetTrans = CarsCannon.Instance.CurrentCameraTarget;
		if(targetTrans != null)     
			state = State.gamePlay;
	}

	void HandleLevelRun() {
		if(showDebug)
		Debug.LogError("Camera :: HandleLevelRun");		

		canShowDimmer = true;
		state = State.gamePlay;

		Camera.main.backgroundColor = FallingBallColorManager.Instance.FogColorGameplay();
		RenderSettings.fogColor = FallingBallColorManager.Instance.FogColorGameplay();

		SET_POS = true;
		SET_ROT = true;
	}

	void HandleLevelLoadStarts() {
		if(showDebug)
		Debug.LogError("Camera :: HandleLevelLoadStarts");
		
		speed = startSpeed;

		// Clearing gameWin lets HandleGameWin run again in the next level.
		gameWin = false;

		RenderSettings.fogStartDistance = fogStart;
		RenderSettings.fogEndDistance = fogEnd;
	}
	
	void HandleLevelLoadIsDone() {
		if(showDebug)
		Debug.LogError("Camera :: HandleLevelLoadIsDone");
		
		targetTrans = CarsCannon.Instance.CurrentCameraTarget;

		state = State.mainMenu;

		Camera.main.backgroundColor = FallingBallColorManager.Instance.FogColorMainMenu();
		RenderSettings.fogColor = FallingBallColorManager.Instance.FogColorMainMenu();

		// Stops a pending transition step from turning following off after the level loads.
		StopCoroutine("TransitionCor");

		SET_POS = true;
		SET_ROT = true;
	}
	
	void HandleLevelNextChunk() {		
		if(showDebug)
		Debug.LogError("Camera :: HandleLevelNextChunk");
	}

	void HandleGameOver() {
		if(showDebug)
		Debug.LogError("Camera :: HandleGameOver");
		
		state = State.gameOver;
	
		SET_POS = true;
		SET_ROT = true;
	}

	public float winStartRotSpeed = 50;
	public float winRotSpeedDeceleration = 5;
	public float winRotSpeedMin = 5;

	bool gameWin;
	Vector3 gameWinTargetPos;
	void HandleGameWin() {	
		if(showDebug)
		Debug.LogError("Camera :: HandleGameWin");

		// Repeated win events are ignored so only one GameWinCor runs per level.
		if(gameWin)
			return;

		gameWin = true;
		StartCoroutine(GameWinCor());
	}

	IEnumerator GameWinCor() {
		yield return new WaitForSecondsRealtime(0.75f);

		gameWinTargetPos = CarsCannon.Instance.GetSceneCenterPos();
		gameWinTargetPos.y = 360f;

		RenderSettings.fogStartDistance = fogStartGameWin;
		RenderSettings.fogEndDistance = fogEndGameWin;

		CarsCannon.Instance.DisableRoadInForFirstPlatform();

		state = State.gameWin;

		winRotEuler = trans.rotation.eulerAngles;
		// Keeps the current yaw and roll but sets pitch to 90, facing straight down.
		winRotEuler.x = 90f;
		// Integer Random.Range excludes its upper bound, giving 0 or 1, so winRotY becomes
		// -winStartRotSpeed or +winStartRotSpeed, e.g. -50 or 50.
		winRotY = winStartRotSpeed * (UnityEngine.Random.Range(0, 2) * 2 - 1);
		winRotYDelta = Mathf.Sign(winRotY);
	}

	Vector3 winRotEuler;
	float winRotY;
	float winRotYDelta;

	void LateUpdate() {
		if(state == State.gameWin) {
			// Using unscaledDeltaTime times a rate as the lerp factor closes a share of the
			// remaining gap each frame, e.g. rate 3 at 60 fps closes 5%, and still moves when
			// timeScale is zero.
			trans.position = Vector3.Lerp(trans.position, gameWinTargetPos, Time.unscaledDeltaTime * stateSpeed[(int)state]);
			trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(winRotEuler), Time.unscaledDeltaTime * stateSpeed[(int)state]);

			return;
		}

		if(targetTrans == null)
			return;

		if(SET_POS) {
			if(GameManager.Instance.transitionToAnotherPlatform) {
				// TransformPoint applies the offset in the target's local space, so the camera
				// keeps its place as the target turns.
				trans.position = Vector3.Lerp(trans.position, targetTrans.TransformPoint(deltaPos[(int)state]), Time.unscaledDeltaTime * transitCameraSpeed);	
				transitCameraSpeed += transitCameraSpeedAcceleration * Time.unscaledDeltaTime;
			}
			else
				trans.position = Vector3.Lerp(trans.position, targetTrans.TransformPoint(deltaPos[(int)state]), Time.unscaledDeltaTime * stateSpeed[(int)state]);	
		}

		if(SET_ROT) {
			if(GameManager.Instance.transitionToAnotherPlatform) {
				trans.rotation = Quaternion.Lerp(trans.rotation, targetTrans.rotation * Quaternion.Euler(deltaRot[(int)state]), Time.unscaledDeltaTime * transitCameraSpeed);
			} else
				trans.rotation = Quaternion.Lerp(trans.rotation, targetTrans.rotation * Quaternion.Euler(deltaRot[(int)state]), Time.unscaledDeltaTime * stateSpeed[(int)state]);
		}
	}

	public bool SET_POS = true;
	public bool SET_ROT = true;
	float transitionSpeedMultiplier;
	Transform transitionTargetTransform;

	/// <summary>
	/// Member order matters because each value indexes the per-state arrays.
	/// </summary>
	public enum State {
		mainMenu,
		gamePlay,
		gameOver,
		gameWin,
		transitToNextChunk
	}
}
