/*
 * Plays a near-miss effect: one of three horn sounds at once, then after a 0.1 s real-time delay
 * the next text animation from a round-robin pool, plus one near-miss added to the currency tally.
 * Start fills the pool by reusing firstObject and cloning it under the same parent at the same
 * local position, then initializes every entry. A new ShowNearMiss or CancelNearMiss stops any
 * pending delayed show, so only the latest request within the delay shows text and counts.
 */
using UnityEngine;
using System.Collections;

public class NearMissAnimManager : MonoBehaviour {

	static NearMissAnimManager instance;
	/// <summary>
	/// Lazily searches the scene once and caches the result; when none exists it logs an error and
	/// returns null.
	/// </summary>
	public static NearMissAnimManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(NearMissAnimManager)) as NearMissAnimManager;
				if (instance == null) {
					Debug.LogError ("[GalmeLor] NearMissAnimManager not found!");
				}
			}
			
			return instance;
		}
	}

	public GameObject firstObject;

	NearMissTxtAnim[] txtsBufor;
	int buforIndex;
	public int buforLength=1;

	void Start(){
		Transform par = firstObject.transform.parent;
		txtsBufor = new NearMissTxtAnim[buforLength];
		Vector3 pos=Vector3.zero;

		for (int i = 0; i < txtsBufor.Length; i++) {
			if (i == 0) {
				txtsBufor [i] = firstObject.GetComponent<NearMissTxtAnim>();
				pos=txtsBufor [i].transform.localPosition;
			} else {
				txtsBufor [i] = Instantiate (firstObject).GetComponent<NearMissTxtAnim>();
				txtsBufor [i].transform.parent = par;
				txtsBufor [i].transform.localPosition = pos;
			}
		}

		for (int i = 0; i < txtsBufor.Length; i++) {
			txtsBufor [i].Init ();
		}
	}

	NearMissTxtAnim GetTxtAnim(){
		if (buforIndex >= txtsBufor.Length) {
			buforIndex = 0;
		}
		return txtsBufor [buforIndex++];
	}

	public void ShowNearMiss(){
		StopAllCoroutines ();

		switch(Random.Range(0,3)){

		case 0:
			FallingBallSfxManager.Instance.PlaySound( FallingBallSfxManager.ClipType.trainHorn1,0.1f,1);	
			break;
		case 1:
			FallingBallSfxManager.Instance.PlaySound( FallingBallSfxManager.ClipType.trainHorn2,0.1f,1);	
			break;
		case 2:
			FallingBallSfxManager.Instance.PlaySound( FallingBallSfxManager.ClipType.trainHorn3,0.15f,1);	
			break;

		}

		StartCoroutine (ShowNearMissCor ());
	}

	IEnumerator ShowNearMissCor(){
		yield return new WaitForSecondsRealtime (0.1f);
		GetTxtAnim ().Show ();
		CurrencyManager.Instance.AddNearMiss (1);
 	}

	public void CancelNearMiss(){
		StopAllCoroutines ();

	}

	
}
