/*
 * Animates a toggle switch through one factor running from 0 (off) to 1 (on). The factor drives
 * the first child's position, size and color, the background color and this object's scale.
 * Enable, Disable and Switch set the direction and turn Update on, and Update stops once the
 * factor passes either end. The first of these calls runs Init, which snaps the switch to off.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiSwitch : MonoBehaviour {

	public Color switchOnBgColor;
	public Color switchOnHandleColor;
	public Color switchOffBgColor;
	public Color switchOffHandleColor;

	RectTransform handleRectTrans;
	Transform handleTrans;
	Transform trans;

	public Vector2 disablePos;
	public Vector2 enablePos;
	public Vector2 size0;
	public Vector2 size1;

	public Vector3 transScale0;
	public Vector3 transScale1;

	public AnimationCurve animScaleFactor;

	Rect rect;

	Image bgImage;
	Image handleImage;
	bool initialised;

	float switchFactor;

	public float switchSpeed=4f;


	public bool switchEnabled;

	/// <summary>
	/// Expects the handle to be the first child and to carry its own Image and RectTransform.
	/// </summary>
	void Init(){
		trans= transform;
		handleTrans = transform.GetChild (0);
		handleRectTrans = handleTrans.GetComponent<RectTransform> ();
		rect = handleRectTrans.rect;
		bgImage = GetComponent<Image> ();
		handleImage = handleTrans.GetComponent<Image> ();
		initialised = true;

		Disable (true);

	}

	void Update(){
		if (switchEnabled) {
			// Uses unscaled time, so the switch moves while the game is paused; with switchSpeed 4
			// a full toggle takes 0.25 seconds.
			switchFactor += Time.unscaledDeltaTime * switchSpeed;
			if (switchFactor >= 1) {
				enabled=false;
			}

		} else {
			switchFactor -= Time.unscaledDeltaTime * switchSpeed;
			if (switchFactor <= 0) {
				enabled=false;
			}
		}

		// On the last frame the factor can overshoot 0 or 1, and Vector2.Lerp and Color.Lerp clamp
		// it.
		rect.position = Vector2.Lerp (disablePos, enablePos, switchFactor);
		rect.size = Vector2.Lerp (size0, size1, animScaleFactor.Evaluate(switchFactor));
		handleRectTrans.localPosition = rect.position;
		handleRectTrans.sizeDelta = rect.size;
		handleImage.color = Color.Lerp (switchOffHandleColor, switchOnHandleColor, switchFactor);
		bgImage.color = Color.Lerp (switchOffBgColor, switchOnBgColor, switchFactor);
		trans.localScale = Vector3.Lerp (transScale0, transScale1, animScaleFactor.Evaluate(switchFactor));
	}

	public void Enable(){
		if (!initialised)
			Init ();
		switchEnabled = true;
		enabled = true;
	}

	public void Disable(bool hard=false){
		if (!initialised)
			Init ();
		switchEnabled = false;

		// A hard disable snaps to the off state and leaves Update as it was.
		if (hard) {
			rect.position = disablePos;
			rect.size = size0;
			handleRectTrans.localPosition = rect.position;
			handleRectTrans.sizeDelta = rect.size;
			handleImage.color = switchOffHandleColor;
			bgImage.color = switchOffBgColor;
			switchFactor = 0;
			trans.localScale = transScale0;

		} else {
			enabled = true;
		}

	}

	public void Switch(){
		if (switchEnabled) {
			Disable (false);
		} else {
			Enable ();
		}
	}
}
