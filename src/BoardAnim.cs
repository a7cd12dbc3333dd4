/*
 * Drives three groups of GUI animators together so a board appears or disappears as one unit, and
 * isShown records the last show or hide request. Awake makes every animator deactivate its object
 * when hidden, then hides the whole board at once, so it starts hidden. The controls group can
 * also be hidden on its own, apart from the rest of the board.
 */
using UnityEngine;

public class BoardAnim : MonoBehaviour {

	public bool dontHideOther = false;
	public GuiRectAnim[] guiRectAnims;
	public GuiImageAnim[] guiImageAnims;

	public GuiRectAnim[] controllsAnims;

	public bool isShown = false;

	/// <summary>
	/// disableObjectOnHide must be set before HideImmediately runs, so that the first hide also
	/// deactivates the animated objects.
	/// </summary>
	void Awake () {
		for(int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].disableObjectOnHide = true;
		}
		for(int i = 0; i < guiImageAnims.Length; i++) {
			guiImageAnims[i].disableObjectOnHide = true;
		}

		for(int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].disableObjectOnHide = true;
		}
		HideImmediately();
	}
	
	public void Show () {
		isShown = true;
		for(int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].Show();
		}
		for(int i = 0; i < guiImageAnims.Length; i++) {
			guiImageAnims[i].Show();
		}

		for(int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].Show();
		}

	}
	
	public void Hide () {
		isShown = false;
		for(int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].Hide();
		}
		for(int i = 0; i < guiImageAnims.Length; i++) {
			guiImageAnims[i].Hide();
		}
		for(int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].Hide();
		}
	}

	/// <summary>
	/// Rect and control animators jump straight to their shown state, while image animators use
	/// their own ShowWithoutAnim.
	/// </summary>
	public void ShowWithoutAnim() {
		isShown = true;
		for (int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].ShowImmediately();
		}
		for (int i = 0; i < guiImageAnims.Length; i++) {
			guiImageAnims[i].ShowWithoutAnim();
		}

		for (int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].ShowImmediately();
		}

	}

	public void HideImmediately() {
		isShown = false;
		for (int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].HideImmediately();
		}
		for (int i = 0; i < guiImageAnims.Length; i++) {
			guiImageAnims[i].Hide();
		}
		for (int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].HideImmediately();
		}
	}

	/// <summary>
	/// isShown is left unchanged here, so it can stay true while the controls are hidden.
	/// </summary>
	public void HideControls() {
		for (int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].Hide();
		}
	}

	public void HideControlsImmediately() {
		for (int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].HideImmediately();
		}
	}

	/// <summary>
	/// Hides the rect and control groups but leaves the image animators as they are; isShown still
	/// becomes false.
	/// </summary>
	public void HideWithoutDimmers() {
		isShown = false;
		for (int i = 0; i < guiRectAnims.Length; i++) {
			guiRectAnims[i].Hide();
		}

		for (int i = 0; i < controllsAnims.Length; i++) {
			controllsAnims[i].Hide();
		}
	}

}
