/*
 * Calls AimPlace on any Car whose collider enters this trigger.
 */
using UnityEngine;

public class StartToAimPlace : MonoBehaviour {

    private void OnTriggerEnter(Collider c)
    {
        Car car = c.GetComponent<Car>();
        if(car != null) {
            car.AimPlace();
        }
    }
}
