/*
 * Alternates two groups of UI images as a two-frame flip animation, swapping which group is
 * visible every frameInterval seconds of unscaled time, so it keeps running while Time.timeScale
 * is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandAnim : MonoBehaviour {

	public Image[] frame0;
	public Image[] frame1;

	bool bFrame1;

	float nextFrameChange;

	public float frameInterval=0.33f;

	void Start(){
		ChangeFrame ();
	}

	void Update(){
		if (nextFrameChange < Time.unscaledTime) {
			ChangeFrame();
		}
	}

	void ChangeFrame(){

		if (bFrame1) {
			for (int i = 0; i < frame0.Length; i++) {
				frame0 [i].enabled = false;
			}
			for (int i = 0; i < frame1.Length; i++) {
				frame1 [i].enabled = true;
			}
		} else {
			for (int i = 0; i < frame0.Length; i++) {
				frame0 [i].enabled = true;
			}
			for (int i = 0; i < frame1.Length; i++) {
				frame1 [i].enabled = false;
			}
		}

		// Toggled after applying, so Start shows frame0 first and the next change shows frame1.
		bFrame1 = !bFrame1;

		nextFrameChange = Time.unscaledTime + frameInterval;
	}
}
