/*
 * Component with empty Start and Update, so it has no behavior.
 */
using UnityEngine;

public class StopTrain : MonoBehaviour {

    void Start () {
	
	}
	
	void Update () {
	
	}
}
