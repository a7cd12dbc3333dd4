/*
 * Drives a barrier arm and its red/green lights. A trigger box added at Start detects colliders
 * belonging to a Train, switches the lights to red and schedules a return to green after a delay
 * that shrinks as train speed grows. Update swings the arm's joint toward the rotation set by Open
 * or Close and turns the lights green once that time has passed. All timing uses unscaled time, so
 * it keeps running when the time scale is 0.
 */
using UnityEngine;

public class Szlaban : MonoBehaviour {
    public Transform joint;

    public SpriteRenderer glowRed;
    public SpriteRenderer glowGreen;
    public SpriteRenderer glowRedCenter;
    public SpriteRenderer glowGreenCenter;
    public Renderer rendRed;
    public Renderer rendGreen;

    private Quaternion closedRot = Quaternion.Euler(0,0,0);
    /// <summary>
    /// Open swings the arm -90 degrees about Z from level.
    /// </summary>
    private Quaternion openRot = Quaternion.Euler(0,0,-90);
    private Quaternion targetRot;

    /// <summary>
    /// openSpeed is an easing lerp rate; closeSpeed is a constant rate in degrees per second.
    /// </summary>
    private float openSpeed = 14;
    private float closeSpeed = 180;

    private bool isOpen;

    private float backToGreenDelay = 0.25f;



    public bool debug;
    public bool debugInUpdate;



    public void Open() {
        targetRot = openRot;
        isOpen = true;
    }

    public void Close() {
        targetRot = closedRot;
        isOpen = false;
    }

    void Start () {
        Close();

        EnableRed();

        // Trigger box 10×5×10, centered 3 up and 5 back in local space.
        BoxCollider coll = gameObject.AddComponent<BoxCollider>();
        coll.isTrigger = true;
        coll.center = new Vector3(0f, 3f, -5f);
        coll.size = new Vector3(10f, 5f, 10f);
    }
	
	void Update () {

        // The joint stops being driven once within 0.1 degrees of the target.
        if(Quaternion.Angle(joint.rotation, targetRot) > 0.1f) {

            if(isOpen) {
                joint.localRotation = Quaternion.Lerp(joint.localRotation, targetRot, Time.unscaledDeltaTime * openSpeed);
            } else {
                joint.localRotation = Quaternion.RotateTowards(joint.localRotation, targetRot, Time.unscaledDeltaTime * closeSpeed);
            }
            
        }

        // timeOfEnableGreen starts at 0, so the light red from Start turns green on the first
        // Update.
        if(timeOfEnableGreen <= Time.unscaledTime) {
            EnableGreen();
        }



        if(debugInUpdate) {
            Debug.LogError("Szlaban ::: IsGreen = " + IsGreen + ", timeOfEnableGreen = " + timeOfEnableGreen + ", Time.unscaledTime = " + Time.unscaledTime + ", Time.timeScale = " + Time.timeScale);
        }
    }

    private float timeOfEnableGreen = 0;

    void OnTriggerEnter(Collider c)
    {
        if(debug) {
            Debug.LogError("::: OnTriggerEnter ::: " + c.name);
        }

        Train train = c.GetComponentInParent<Train>();
        if(train != null) {
            EnableRed();

            // Delay is 0.75 - 0.005 × |speed|, floored at 0.1: speed 60 gives 0.45 s, and 130 or
            // more gives 0.1 s.
            backToGreenDelay = -0.005f * Mathf.Abs(train.speed) + 0.75f;
            if(backToGreenDelay < 0.1f) {
                backToGreenDelay = 0.1f;
            }
            timeOfEnableGreen = Time.unscaledTime + backToGreenDelay;
        }
    }

    /// <summary>
    /// The green glow's enabled flag is the single record of light state; EnableGreen and EnableRed
    /// return early when already in that state.
    /// </summary>
    public bool IsGreen {
        get {
            return glowGreen.enabled;
        }
    }

    private void EnableGreen()
    {
        if(IsGreen) {
            return;
        }
        glowRed.enabled = false;
        glowRedCenter.enabled = false;

        glowGreen.enabled = true;
        glowGreenCenter.enabled = true;
    }

    private void EnableRed()
    {
        if(!IsGreen) {
            return;
        }

        glowRed.enabled = true;
        glowRedCenter.enabled = true;

        glowGreen.enabled = false;
        glowGreenCenter.enabled = false;
    }
}
