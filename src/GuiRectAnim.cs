/*
 * Slides a UI RectTransform between its resting local position and an off-screen hide position,
 * easing toward the target in Update. Awake takes the starting localPosition as the show target
 * and works out the hide offset from the canvas and element sizes. Show, Hide and their immediate
 * variants set the target, restart the timer and enable the component. Update turns itself off on
 * arrival and then fires any pending callback. A Button on the object stays non-interactable while
 * moving unless dontChangeButton is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuiRectAnim : MonoBehaviour, IShowable {

	public enum AnimDirection {up=0,down=1,right=2,left=3,custom=4}
	public AnimDirection myDirection;
	public float speed=0.5f;
	public bool useOppositeExitDirection;
	public Vector2 hideOrDeltaPos; //jeżeli AnimDirection==custom to jest to zmiana pozycji do chowania, w przeciwnym wypadku jest to zmiana pozycji gdy ukrywamy obiekt - kierunek jest oczywiscie wyznaczony

	public float zakladka=0.01f; //standardowo obiekt chowa sie do pozycji za ekranem, ta zmienna to zmienia o procent zakladki - jezeli ustawimy 0.5 zakladka to obiekt bedzie sie znajdowac za polowa ekranu(!!!)w inna strone kierunku niz kierunek ukrywania

	public bool hideImmediatelyAtAwake;
	public bool showShowAnimAtAwake;
	public bool disableObjectOnHide;

	private Vector3 showPosLocal;
	private Vector3 hidePosLocal;
	private Vector3 showPos;
	private Vector3 hidePos;
	public bool show;
	private RectTransform trans;
	private RectTransform canvasRect;

	private float tmpTime;
	private float deltaTime;

	[HideInInspector]
	public bool dontChangeButton;
	private Button myButton;

	public GuiImageAnim[] relatedImageAnims;
	public GameObject[] relatedGameObjects;

	private bool awaked;
	private Vector3 oppositeHidePos;
	private Vector3 oppositeHidePosLocal;

	private bool fixFirstShow = true;
	private Action onAnimComplete;

	/// <summary>
	/// Each of the four fixed directions maps to its reverse, and custom is returned unchanged.
	/// </summary>
	public AnimDirection oppositeDirection{
		get{
			switch (myDirection) {
			case AnimDirection.up:
				return AnimDirection.down;
			case AnimDirection.down:
				return AnimDirection.up;
			case AnimDirection.left:
				return AnimDirection.right;
			case AnimDirection.right:
				return AnimDirection.left;
			}
			return myDirection;
		}
	}


	/// <summary>
	/// Show, Hide and ShowImmediately call this directly if Unity has not yet done so, which is why
	/// awaked guards it. Without a parent Canvas the object is deactivated and awaked stays false,
	/// so a later call tries again.
	/// </summary>
	void Awake(){
		if (awaked) return;

		myButton=GetComponent<Button>();

		Canvas canvas=GetComponentInParent<Canvas>();
		if (canvas==null) {
			gameObject.SetActive(false);
			Debug.LogError("canvas==null "+name);
			return;
		}

		canvasRect=canvas.GetComponent<RectTransform>();

		awaked=true;
		trans=GetComponent<RectTransform>();

		showPosLocal=trans.localPosition;
		hidePos=showPosLocal+(Vector3)hideOrDeltaPos;
		hidePos.z=showPosLocal.z;

		if (showShowAnimAtAwake) {
			UpdateHidePos();
			trans.localPosition=hidePos;
			Show();
		}

		hidePosLocal=hidePos;

	
		if (hideImmediatelyAtAwake) {

			UpdateHidePos();

			show = false; 

			trans.localPosition = hidePosLocal;

			if (disableObjectOnHide) {
				gameObject.SetActive (false);
			}
		}


		// Keeps Update off until Show or Hide starts an animation.
		enabled = false;

	}

	/// <summary>
	/// Custom keeps the inspector offset. Each other direction gets (0.5 + zakladka) of the canvas
	/// size plus (0.5 + zakladka) of the element size. For example, up with a canvas height of
	/// 1000, an element height of 200 and zakladka 0.01 gives 510 + 102 = 612 units above the show
	/// position.
	/// </summary>
	private void UpdateHidePos(){
		if (myDirection == AnimDirection.custom)
			return;

		hideOrDeltaPos.x=0; hideOrDeltaPos.y=0;

		switch(myDirection){
		case AnimDirection.up:
			hideOrDeltaPos.y =  canvasRect.rect.height * (0.5f + zakladka) + trans.rect.height * (0.5f + zakladka);
			break;
		case AnimDirection.down:
			hideOrDeltaPos.y = - canvasRect.rect.height * (0.5f + zakladka) - trans.rect.height * (0.5f + zakladka);
			break;
		case AnimDirection.left:
			hideOrDeltaPos.x = - canvasRect.rect.width * (0.5f + zakladka) - trans.rect.width * (0.5f + zakladka);
			break;
		case AnimDirection.right:
			hideOrDeltaPos.x =  canvasRect.rect.width * (0.5f + zakladka) + trans.rect.width * (0.5f + zakladka);
			break;
		}


		hidePos = showPosLocal+(Vector3)hideOrDeltaPos;
		hidePosLocal=hidePos;

		// The mirrored point lets the element leave on the far side and keep moving the way it
		// entered.
		if (useOppositeExitDirection) {
			Vector2 odd=Vector2.zero;
			switch(myDirection){
			case AnimDirection.down:
				odd.y =  canvasRect.rect.height * (0.5f + zakladka) + trans.rect.height * (0.5f + zakladka);
				break;
			case AnimDirection.up:
				odd.y = - canvasRect.rect.height * (0.5f + zakladka) - trans.rect.height * (0.5f + zakladka);
				break;
			case AnimDirection.right:
				odd.x = - canvasRect.rect.width * (0.5f + zakladka) - trans.rect.width * (0.5f + zakladka);
				break;
			case AnimDirection.left:
				odd.x =  canvasRect.rect.width * (0.5f + zakladka) + trans.rect.width * (0.5f + zakladka);
				break;
			}
			oppositeHidePos=showPosLocal+(Vector3)odd;
			oppositeHidePosLocal=oppositeHidePos;
		}

	}

	/// <summary>
	/// Reuses Hide for the targets, the related objects and the callback slot, then snaps the
	/// element to the hide position.
	/// </summary>
	public void HideImmediately(){
		if (myButton && !dontChangeButton) myButton.interactable=false;
		Hide();
		transform.localPosition = hidePosLocal;
		if (disableObjectOnHide) {
			gameObject.SetActive (false);
		}

		if (relatedImageAnims != null) {
			for (int i = 0; i < relatedImageAnims.Length; i++) {
				relatedImageAnims [i].Hide ();
			}
		}

		if (relatedGameObjects != null) {
			for (int i = 0; i < relatedGameObjects.Length; i++) {
				relatedGameObjects [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Before Awake this is ignored, because Awake takes showPosLocal from the transform.
	/// </summary>
	public void SetShowPosition(Vector3 pos){
		if (awaked) {
			showPosLocal = pos;
		}
	}

	public void EditPositions(Vector3 del){
		if (awaked) {
			showPosLocal += del;
			hidePosLocal += del;
		}
		transform.Translate(del);
	}

	/// <summary>
	/// For non-custom directions, the next Hide or the first Show rebuilds both values through
	/// UpdateHidePos.
	/// </summary>
	public void EditHideDeltaPosition(Vector2 del){
		hideOrDeltaPos += del;
		hidePosLocal += (Vector3)del;
	}

	public void Show(Action onComplete = null){

		if (!awaked) {
			Awake ();
		}

		// The first Show places the element at a freshly computed hide position and clears show,
		// so the element always slides in.
		if (fixFirstShow) {
			fixFirstShow=false;
			UpdateHidePos();
			show = false; 
			trans.localPosition =hidePos;
		}

		// An element already shown or showing is left alone, and the new onComplete is dropped.
		if (show) return;

		// After an opposite-side exit, the element jumps back to the entry side before sliding in.
		if (useOppositeExitDirection) {
			trans.localPosition = hidePosLocal;
		}
		if (myButton && !dontChangeButton) myButton.interactable=false;
		tmpTime=Time.realtimeSinceStartup;
		show=true;
		enabled=true;
		if (disableObjectOnHide) {
			gameObject.SetActive (true);
		}

		if (relatedImageAnims != null) {
			for (int i = 0; i < relatedImageAnims.Length; i++) {
				relatedImageAnims [i].Show ();
			}
		}

		if (relatedGameObjects != null) {
			for (int i = 0; i < relatedGameObjects.Length; i++) {
				relatedGameObjects [i].SetActive (true);
			}
		}

		onAnimComplete = onComplete;


	}

	/// <summary>
	/// Snaps straight into place without running Update and makes the button interactable at once.
	/// </summary>
	public void ShowImmediately(){
		
		if (!awaked) {
			Awake ();
		}

		if (myButton && !dontChangeButton) myButton.interactable = true;

		show = true;

		trans.localPosition = showPosLocal;

		if (disableObjectOnHide) {
			gameObject.SetActive (true);
		}

		if (relatedImageAnims != null) {
			for (int i = 0; i < relatedImageAnims.Length; i++) {
				relatedImageAnims [i].Show ();
			}
		}

		if (relatedGameObjects != null) {
			for (int i = 0; i < relatedGameObjects.Length; i++) {
				relatedGameObjects [i].SetActive (true);
			}
		}
	}

	/// <summary>
	/// Calling this again has no early return, so it restarts the timer and replaces the callback.
	/// </summary>
	public void Hide(Action onComplete = null){
		if (!awaked) {
			Awake ();
		}

		if (relatedImageAnims != null) {
			for (int i = 0; i < relatedImageAnims.Length; i++) {
				relatedImageAnims [i].Hide ();
			}
		}

		if (relatedGameObjects != null) {
			for (int i = 0; i < relatedGameObjects.Length; i++) {
				relatedGameObjects [i].SetActive (false);
			}
		}
		if (myButton && !dontChangeButton) myButton.interactable=false;
		UpdateHidePos();
		tmpTime = Time.realtimeSinceStartup;
		show=false;
		enabled=true;

		onAnimComplete = onComplete;


	}

	/// <summary>
	/// deltaTime counts from the start of the animation, not from the last frame, so the Lerp
	/// fraction grows each frame. Lerp clamps it at 1, so with speed 0.5 the target is reached
	/// within 2 seconds. The timing is wall-clock, so it also runs while time is paused.
	/// </summary>
	void Update(){
		deltaTime = Time.realtimeSinceStartup - tmpTime;

		if (show) {
			if (Vector3.Distance (trans.localPosition, showPosLocal) > 0.03f) {
				trans.localPosition = Vector3.Lerp (trans.localPosition, showPosLocal, deltaTime * speed);
			} else {
				trans.localPosition = showPosLocal;
				enabled=false;

				if (myButton && !dontChangeButton) myButton.interactable=true;

			}
		} else {

			if (useOppositeExitDirection) {
				if (Vector3.Distance (trans.localPosition, oppositeHidePosLocal) > 0.03f) {
					trans.localPosition = Vector3.Lerp (trans.localPosition,oppositeHidePosLocal , deltaTime * speed);
				} else {
					trans.localPosition =oppositeHidePosLocal;
					enabled=false;

					if (disableObjectOnHide) {
						gameObject.SetActive (false);
					}

				}
			} else {
				if (Vector3.Distance (trans.localPosition, hidePosLocal) > 0.03f) {
					trans.localPosition = Vector3.Lerp (trans.localPosition, hidePosLocal, deltaTime * speed);
				} else {
					trans.localPosition = hidePosLocal;
					enabled=false;

					if (disableObjectOnHide) {
						gameObject.SetActive (false);
					}
				}
			}
		}

		// The callback is cleared before it runs, so a Show or Hide called from inside it can
		// register a new one.
		if (!enabled && onAnimComplete != null) {
			Action complete = onAnimComplete;
			onAnimComplete = null;
			complete ();
		}
	}

}
