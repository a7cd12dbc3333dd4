using UnityEngine;

public class InputManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown (0)) {
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;

			if (Physics.Raycast (ray, out hit)) {
				Brick brick=hit.transform.GetComponent<Brick>();

				if (brick!=null){
					brick.MarkAsBomb();
				}
			}
		}

	}
}
