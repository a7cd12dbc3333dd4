/*
 * Pulses a UI Text's alpha between minAlpha and opaque white, using unscaled time so it keeps
 * pulsing while the game is paused.
 */
using UnityEngine;

public class TapToPlayAnim : MonoBehaviour {
    public float minAlpha = 0.33f;
    public float speed = 1f;

    private UnityEngine.UI.Text text;
    private Color c0;
    private Color c1;
    private float factor;
    private float targetFactor;

    void Start() {
        text = GetComponent<UnityEngine.UI.Text>();
        c1 = Color.white;
        c0 = c1;
        c0.a = minAlpha;
        text.color = c1;
    }
	
	// Update is called once per frame
	void Update () {
        // Both values start at 0, so the first frame sets the target to 1; after that, each
        // arrival flips the target.
        if(factor == targetFactor) {
            if(targetFactor == 1f) {
                targetFactor = 0f;
            } else {
                targetFactor = 1f;
            }
        }
        // At speed 1, each fade takes one second.
        factor = Mathf.MoveTowards(factor, targetFactor, Time.unscaledDeltaTime * speed);
        text.color = Color.Lerp(c0,c1,factor);
	}
}
