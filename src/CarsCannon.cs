/*
 * Manages a fixed pool of Car objects, a queue of cars lined up behind the current platform's
 * spawn point, and the shooting of queued cars into parking places while the mouse button is
 * pressed or held. Start builds the pool from firstCarObject, subscribes to LevelManager and
 * GameManager events, and steps from the loading board to the main menu. ShootCar takes the head
 * of carsQueue, sends it to the next parking place, and refills the tail from pool cars that are
 * neither used nor queued. When a car takes a chunk's last parking place, its OnCarPark event runs
 * ExitAllCars, which moves to the next chunk, drives waiting cars over and rebuilds the queue.
 * Most members index levelPlatforms by LevelManager.currentLevelChunkID, so they need
 * currentScenePrefabsManager, which HandleLevelLoadIsDone looks up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CarsCannon : MonoBehaviour
{
	public float carsSpeed = 50f;
	public GameObject firstCarObject = null;
	private static CarsCannon instance;
	public float exitCarsInterval = 0.33f;
	public float shotInterval = 0.15f;
	public int carsQueueCount = 10;
	public float queueCarDistance = 5.5f;
	/// <summary>
	/// Slot 0 is the next car to shoot, and slot i sits queueCarDistance * i behind the spawn
	/// point. Slots are null after ClearCarsQueue until AddToNextQueue or FillQueueIfNeed fills
	/// them.
	/// </summary>
	private Car[] carsQueue;
	/// <summary>
	/// Pool of buforLength cars, created once in Start and reused rather than destroyed.
	/// </summary>
	private Car[] carsBufor;
	public int buforLength = 32;
	private int buforIndex;
	public Text wowTxtText = null;
	public GuiRectAnim wowTxtAnim;
	private string[] wowTxts = new string[] { "Wow!", "Good!", "Great!", "Superb!", "Awesome", "Amazing" };
	/// <summary>
	/// Minimum real time, counted from the start of ExitAllCarsCor, before the transition ends. If
	/// moving cars already took longer, the remaining wait is zero or negative.
	/// </summary>
	public float maxEndTransitDelay = 1.5f;
	/// <summary>
	/// Finds the scene's CarsCannon on first access and caches it. If none exists it logs an error
	/// and returns null, and the search runs again on the next access.
	/// </summary>
	public static CarsCannon Instance
	{
		get
		{
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(CarsCannon)) as CarsCannon;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] CarsCannon not found!");
				}
			}
			return instance;
		}
	}
	private ScenePrefabsManager currentScenePrefabsManager;
	/// <summary>
	/// Null before a scene manager is found, or once the chunk index has passed the last platform,
	/// which is the state LastChunk reports.
	/// </summary>
	private Szlaban CurrentSzlaban {
		get {
			if(currentScenePrefabsManager == null)
			{
				return null;
			}

			if(LevelManager.currentLevelChunkID < currentScenePrefabsManager.levelPlatforms.Length)
			{
				return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].szlaban;
			}

			return null;
		}
	}

	public Transform CurrentCameraTarget {
		get {
			if(currentScenePrefabsManager == null)
			{
				return null;
			}

			if(LevelManager.currentLevelChunkID < currentScenePrefabsManager.levelPlatforms.Length)
			{
				return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].transform;
			}

			return null;
		}
	}

	/// <summary>
	/// Null when the current chunk is the last one. Unlike the two getters above, it expects
	/// currentScenePrefabsManager to be set.
	/// </summary>
	public Transform NextCameraTarget {
		get {
			if(LevelManager.currentLevelChunkID + 1 < currentScenePrefabsManager.levelPlatforms.Length)
			{
				return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 1].transform;
			}
			return null;
		}
	}

	public bool LastChunk()
	{
		return LevelManager.currentLevelChunkID >= currentScenePrefabsManager.levelPlatforms.Length;
	}

	/// <summary>
	/// Hands out pool cars round robin without checking whether they are in use. With 32 cars, the
	/// 33rd call returns carsBufor[0] again.
	/// </summary>
	public Car GetCar()
	{
		if(buforIndex >= carsBufor.Length)
		{
			buforIndex = 0;
		}
		return carsBufor[buforIndex++];
	}

	/// <summary>
	/// Returns the first pool car that is neither used nor in carsQueue. Callers call methods on
	/// the result directly, so buforLength has to exceed the queue length plus the cars still out
	/// of the queue and in use.
	/// </summary>
	private Car GetCarNotQueuedAndNotUsed()
	{
		for(int i = 0; i < carsBufor.Length; i++)
		{
			if(!carsBufor[i].used && !IsInQueue(carsBufor[i]))
			{
				return carsBufor[i];
			}
		}
		Debug.LogError("[GalmeLor] GetCarNotQueued ::: BŁĄD: All cars in bufor are in queue?!");
		return null;
	}

	/// <summary>
	/// Runs as a coroutine whose waits use real time, so Time.timeScale does not affect them. Input
	/// is enabled here only when no daily bonus is shown.
	/// </summary>
	IEnumerator Start ()
	{
		BoardManager.Instance.ShowBoard (BoardManager.Board.loadingScreen);
		carsBufor = new Car[buforLength];
		for(int i = 0; i < carsBufor.Length; i++)
		{
			// The scene's own firstCarObject fills slot 0, and the other slots are clones parented
			// under this object.
			if(i == 0)
			{
				carsBufor[i] = firstCarObject.GetComponent<Car>();
			}
			else
			{
				carsBufor[i] = Instantiate(firstCarObject).GetComponent<Car>();
				carsBufor[i].transform.parent = transform;
			}
		}
		for(int i = 0; i < carsBufor.Length; i++)
		{
			carsBufor[i].Init();
			carsBufor[i].Disable(true);
		}
		carsQueue = new Car[carsQueueCount];
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
		GameManager.Instance.OnStartTransitToAnotherPlatform += HandleStartTransitToAnotherPlatform;
		GameManager.Instance.OnGameContinue += HandleGameContinue;
		GameManager.Instance.OnGameOver += HandleGameOver;
		GameManager.Instance.OnGameWin += HandleGameWin;

		// Applies unlocked random bodies to the new pool once, in addition to the calls that
		// arrive through OnLevelLoadStarts.
		yield return new WaitForSecondsRealtime (0.1f);
		HandleLevelLoadStarts();

		yield return new WaitForSecondsRealtime (1.1f);
		BoardManager.Instance.ShowBoard(BoardManager.Board.mainMenu);

		yield return new WaitForSecondsRealtime(0.1f);
		// If the daily bonus is shown, this coroutine leaves allowInput false.
		if(BoardManager.Instance.CurrentBoardIs(BoardManager.Board.mainMenu) && DailyBonusManager.Instance.TryToShowDailyBonus())
		{

		}
		else
		{
			yield return new WaitForSecondsRealtime(0.5f);
			allowInput = true;
		}
	}

	private void HandleGameWin()
	{
		shootCarPitch = 1f;
		currentScenePrefabsManager.levelPlatforms[ currentScenePrefabsManager.levelPlatforms.Length - 1 ].platformParticles.ShowParticles();
	}

	private void HandleLevelLoadStarts()
	{
		ShopManager.Instance.UpdateUnlockedItems();
		SetRandomCarBodys();
	}

	/// <summary>
	/// Loops to buforLength, so the pool array must already hold that many cars.
	/// </summary>
	public void SetRandomCarBodys()
	{
		for(int i = 0; i < buforLength; i++)
		{
			carsBufor[i].SetCarBody( ShopManager.Instance.GetUnlockedRandomCarID(true) );
		}
	}

	/// <summary>
	/// Resumes after a loss. It returns one parking place per crashed car, detaches any pending
	/// ExitAllCars handler, takes the crashes off parkedCars (8 parked with 2 crashed becomes 6),
	/// and re-enables input after one real-time second.
	/// </summary>
	private void HandleGameContinue()
	{
		currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.RollbackParkingPlace(crashedCars);
		ClearOnCarParkEvent();
		parkedCars -= crashedCars;
		crashedCars = 0;
		StartCoroutine("EnableAllowInputCor");
	}

	/// <summary>
	/// The allowInput setter also cancels a scheduled ShootCar. Detaching ExitAllCars means a car
	/// that parks afterwards cannot start a transition.
	/// </summary>
	private void HandleGameOver()
	{
		allowInput = false;
		shootCarPitch = 1f;
		ClearOnCarParkEvent();
		ComboController.Instance.ResetCombo();
	}

	/// <summary>
	/// Removing the handler from every pool car is harmless for cars that never subscribed.
	/// </summary>
	private void ClearOnCarParkEvent()
	{
		for(int i = 0; i < carsBufor.Length; i++)
		{
			carsBufor[i].OnCarPark -= ExitAllCars;
		}
	}

	/// <summary>
	/// The scene manager is looked up before the queue is rebuilt, because the rebuild reads its
	/// platforms. The first load skips EnableAllowInputCor and leaves input to Start.
	/// </summary>
	void HandleLevelLoadIsDone ()
	{
		parkedCars = 0;
		crashedCars = 0;
		currentScenePrefabsManager = FindObjectOfType<ScenePrefabsManager>();
		ResetAllCarsAndInitQueueAtLevelLoadIsDone();
		if(bypasFirst)
		{
			bypasFirst = false;
		}
		else
		{
			StartCoroutine("EnableAllowInputCor");
		}
	}

	IEnumerator EnableAllowInputCor()
	{
		yield return new WaitForSecondsRealtime(1f);
		allowInput = true;
	}

	private void HandleStartTransitToAnotherPlatform ()
	{
		allowInput = false;
	}

	void HandleLevelUnload ()
	{
		for(int i = 0; i < carsBufor.Length; i++)
		{
			carsBufor[i].Disable(true);
		}
		Skidmarks.Instance.ClearSkidmarks();
	}

	bool _allowInput;
	/// <summary>
	/// Turning input off also cancels any ShootCar scheduled by Invoke in Update, so a delayed shot
	/// cannot fire afterwards.
	/// </summary>
	public bool allowInput {
		get {
			return _allowInput;
		}
		set {
			_allowInput = value;
			if(!value)
				CancelInvoke("ShootCar");
		}
	}

	/// <summary>
	/// Earliest Time.time at which the next shot may fire. ShootCar sets it to the current time
	/// plus shotInterval.
	/// </summary>
	float nextShowTime;
	int parkedCars;
	public int crashedCars;
	/// <summary>
	/// True until the first HandleLevelLoadIsDone has run.
	/// </summary>
	bool bypasFirst = true;
	/// <summary>
	/// Rises by 0.025 with each shot and returns to 1 on release, game over or win.
	/// </summary>
	float shootCarPitch = 1f;
	/// <summary>
	/// Nothing runs during a platform transition. Releasing the button closes the current szlaban
	/// even when input is off.
	/// </summary>
	void Update ()
	{
		if(GameManager.Instance.transitionToAnotherPlatform == true)
			return;
		if(Input.GetMouseButtonUp(0) && CurrentSzlaban != null)
		{
			CurrentSzlaban.Close();
		}
		if(allowInput && GameManager.Instance.gameIsRunning)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// A press during the cooldown is not dropped: it schedules ShootCar for when the
				// cooldown ends. With shotInterval 0.15, a press 0.05s after a shot fires 0.1s
				// later.
				if(nextShowTime < Time.time)
				{
					ShootCar();
				}
				else
				{
					CancelInvoke("ShootCar");
					Invoke("ShootCar", nextShowTime - Time.time);
				}
			}
			else if(Input.GetMouseButton(0) && nextShowTime < Time.time)
			{
				ShootCar();
			}
			else if(Input.GetMouseButtonUp(0))
			{
				shootCarPitch = 1f;
				ComboController.Instance.ResetCombo();
			}
		}
	}

	/// <summary>
	/// Cancels any scheduled shot and starts the cooldown first, so the cooldown applies even when
	/// no target is found and the method returns early.
	/// </summary>
	public void ShootCar()
	{
		CancelInvoke("ShootCar");
		nextShowTime = Time.time + shotInterval;
		Transform target = null;
		// An exception from the platform lookup, such as an out-of-range chunk index, is logged
		// and treated as no target.
		try
		{
			target = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.GetTargetParkingPlaceTrans();
		}
		catch(System.Exception ex)
		{
			Debug.LogError("[GalmeLor] exception: " + ex.Message + ", currentLevelChunkID = " + LevelManager.currentLevelChunkID);
		}
		if(target == null)
		{
			return;
		}
		// The queue is shifted and refilled before the car is launched. LastParkingPlace is
		// checked for this car before the parking switches to the next place.
		Car car = GetFirstCarFromQueue();
		CurrentSzlaban.Open();
		car.Go(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint, target, carsSpeed);
		// If this car takes the last place, input stops and the car's arrival triggers
		// ExitAllCars.
		if(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.LastParkingPlace())
		{
			allowInput = false;
			car.OnCarPark += ExitAllCars;

		}
		currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.SwitchToNextParkingPlace();
		parkedCars++;
		FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.shootCar, 1f, shootCarPitch);
		shootCarPitch += 0.025f;
		ComboController.Instance.AddCombo();
		if(FallingBallSfxManager.Instance.vibrationEnabled)
		{
			ParkIt.Vibration.PlaySlightVibe();
		}
	}

	/// <summary>
	/// Before a win, the count leaves out one car, so 9 shot cars report 8. After a win, all of
	/// them are counted.
	/// </summary>
	public int GetParkedCars()
	{
		if(GameManager.Instance.gameWin)
		{
			return parkedCars;
		}
		return parkedCars - 1;
	}

	/// <summary>
	/// Unsubscribes itself, so it runs once per filled platform. The platform two chunks ahead and
	/// its coins are enabled before the transition starts.
	/// </summary>
	private void ExitAllCars(Car car)
	{
		car.OnCarPark -= ExitAllCars;
		if(LevelManager.currentLevelChunkID + 2 < currentScenePrefabsManager.levelPlatforms.Length)
		{
			currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 2].EnableObjects();
			CoinsController.Instance.EnableCoins(LevelManager.currentLevelChunkID + 2);
		}

		GameManager.Instance.StartTransitToAnotherPlatform();

		if(!currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].IsLastChunk())
		{
			currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].platformParticles.ShowParticles();
		
			wowTxtText.text = wowTxts[Random.Range(0, wowTxts.Length)];
			wowTxtAnim.Show();
		}

		// After this, IsInQueue is false for every car until slots are filled again.
		ClearCarsQueue();

		StartCoroutine(ExitAllCarsCor());
	}

	/// <summary>
	/// The current platform's exit point and the next platform's spawn point are captured before
	/// SwitchToNextChunk. After the switch, currentLevelChunkID refers to the new platform.
	/// </summary>
	IEnumerator ExitAllCarsCor()
	{
		int counter = 0;
		float startTransitTime = Time.unscaledTime;
		if(LevelManager.currentLevelChunkID + 1 < currentScenePrefabsManager.levelPlatforms.Length)
		{
			Car currentCar = null;
			Transform getOutPoint = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carOrganizer.Trans;
			Transform carSpawnPoint = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 1].carSpawnPoint;
			// The 7 waiting cars closest to the new platform's carOrganizer drive out visibly,
			// spaced by exitCarsInterval. Any further waiting cars are disabled and put straight
			// into the new queue, or just disabled when it is full.
			int waitForCarsCount = 7;

			SwitchToNextChunk();

			while(true)
			{
				currentCar = GetClosestCarWaitingForExit(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carOrganizer.Trans.position);
				if(counter++ < waitForCarsCount)
				{
					if(currentCar == null)
					{
						break;
					}
					currentCar.GoToExit(getOutPoint, carSpawnPoint);
					yield return new WaitForSecondsRealtime(exitCarsInterval);
				}
				else
				{
					if(currentCar == null)
					{
						break;
					}
					currentCar.Disable(true);
					AddToNextQueue(currentCar, LevelManager.currentLevelChunkID);
				}
			}
		}
		else
		{
			// On the last chunk, nothing drives out. The index just moves past the final platform,
			// which makes LastChunk true.
			SwitchToNextChunk();
		}

		#region Wait maxEndTransitDelay
		// With maxEndTransitDelay 1.5 and 1.2s spent moving cars, 0.3s more is waited.
		float additionalDelay = maxEndTransitDelay - (Time.unscaledTime - startTransitTime);
		yield return new WaitForSecondsRealtime(additionalDelay);
		#endregion

		GameManager.Instance.EndTransitToAnotherPlatform();
		if(LevelManager.currentLevelChunkID > 0)
		{
			currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID - 1].DisableObjects();
			CoinsController.Instance.DisableCoins(LevelManager.currentLevelChunkID - 1);
		}
		// Fills the slots still null after ClearCarsQueue and AddToNextQueue. This is skipped
		// after a win.
		if(!GameManager.Instance.gameWin)
		{
			FillQueueIfNeed();
		}
		// Input returns only while a chunk remains. A button that is already held reopens the
		// szlaban.
		if(!LastChunk())
		{
			allowInput = true;
			if(Input.GetMouseButton(0) && CurrentSzlaban != null)
			{
				CurrentSzlaban.Open();
			}
		}
		wowTxtAnim.Hide();
	}

	/// <summary>
	/// Nearest pool car with waitForExit set, or null when none has it. On equal distances, the
	/// lower index wins.
	/// </summary>
	private Car GetClosestCarWaitingForExit(Vector3 pos)
	{
		float dist = float.MaxValue;
		int buforID = -1;
		for(int i = 0; i < buforLength; i++)
		{
			if(carsBufor[i].waitForExit)
			{
				float currDist = Vector3.Distance(carsBufor[i].transform.position, pos);
				if(currDist < dist)
				{
					buforID = i;
					dist = currDist;
				}
			}
		}
		if(buforID < 0)
		{
			return null;
		}
		return carsBufor[buforID];
	}

	private int GetCarWaitingForExitCount()
	{
		int counter = 0;
		for(int i = 0; i < buforLength; i++)
		{
			if(carsBufor[i].waitForExit)
			{
				counter++;
			}
		}
		return counter;
	}

	private void SwitchToNextChunk()
	{
		LevelManager.Instance.NextChunk();
	}

	public Vector3 GetSceneCenterPos()
	{
		return currentScenePrefabsManager.GetSceneCenterPos();
	}

	public void DisableRoadInForFirstPlatform()
	{
		currentScenePrefabsManager.levelPlatforms[0].roadIn.gameObject.SetActive(false);
		currentScenePrefabsManager.levelPlatforms[0].szlaban.gameObject.SetActive(false);
	}

	/// <summary>
	/// Replaces the array, leaving every slot null. The cars themselves are not changed.
	/// </summary>
	private void ClearCarsQueue()
	{
		carsQueue = new Car[carsQueueCount];
	}

	/// <summary>
	/// Disables every pool car, then fills each slot in order. With queueCarDistance 5.5, slot 2
	/// sits 11 units back along the spawn point's backward direction.
	/// </summary>
	private void ResetAllCarsAndInitQueueAtLevelLoadIsDone()
	{
		for(int i = 0; i < buforLength; i++)
		{
			carsBufor[i].Disable(true);
		}
		for(int i = 0; i < carsQueueCount; i++)
		{
			Car car = GetCarNotQueuedAndNotUsed();
			carsQueue[i] = car;
			carsQueue[i].SetInQueue(
				currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
				currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
				i,
				true,
				false
			);
		}
	}

	private bool IsInQueue(Car car)
	{
		for(int i = 0; i < carsQueueCount; i++)
		{
			if(carsQueue[i] == car)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true if the car is in a slot, or if every slot is null. A car outside a queue that
	/// has any filled slot gets false.
	/// </summary>
	public bool IsInQueueOrQueueIsFull(Car car)
	{
		bool queueIsfull = true;
		for(int i = 0; i < carsQueueCount; i++)
		{
			if(carsQueue[i] != null)
			{
				queueIsfull = false;
				if(carsQueue[i] == car)
				{
					return true;
				}			
			}
		}

		return queueIsfull;
	}

	/// <summary>
	/// The replacement is fetched before shifting, while the popped car still sits in slot 0 and so
	/// cannot be chosen. The rest move forward one slot, and the new car takes the last slot.
	/// </summary>
	private Car GetFirstCarFromQueue()
	{
		Car car = carsQueue[0];
		Car newCar = GetCarNotQueuedAndNotUsed();
		for(int i = 0; i < carsQueueCount; i++)
		{
			if(i + 1 < carsQueueCount)
			{
				carsQueue[i] = carsQueue[i + 1];
				carsQueue[i].SetInQueue(
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
					i,
					false,
					true
				);
			}
			else
			{
				carsQueue[i] = newCar;
				carsQueue[i].SetInQueue(
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
					i,
					true,
					false
				);
			}
		}
		return car;
	}

	/// <summary>
	/// Places the car in the first empty slot, measured from the given chunk's spawn point. A car
	/// that is already queued is left where it is.
	/// </summary>
	public void AddToNextQueue(Car car, int chunkID)
	{
		if(IsInQueue(car))
		{
			return;
		}
		for(int i = 0; i < carsQueueCount; i++)
		{
			if(carsQueue[i] == null)
			{
				carsQueue[i] = car;
				carsQueue[i].SetInQueue(
					currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.forward,
					currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.rotation,
					i,
					false,
					false
				);
				return;
			}
		}
		//No free space - delete car
		car.Disable(true);
		return;
	}

	private void FillQueueIfNeed()
	{
		for(int i = 0; i < carsQueueCount; i++)
		{
			if(carsQueue[i] == null)
			{
				Car car = GetCarNotQueuedAndNotUsed();
				if(IsInQueue(car))
				{
					car.name += Random.Range(10, 100);
					Debug.LogError("FillQueueIfNeed ::: car " + car.name + " already is in queue!!!");
				}
				// The car starts carsQueueCount + 1 spacings behind the spawn point (60.5 units
				// with 10 and 5.5) before SetInQueue gives it its slot position.
				car.transform.position = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * (carsQueueCount + 1) * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward;
				carsQueue[i] = car;
				carsQueue[i].SetInQueue(
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
					currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
					i,
					false,
					false
				);
			}
		}
	}
}
