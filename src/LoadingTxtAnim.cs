/*
 * Cycles a Text label through txt followed by each suffix in turn, advancing every changeInterval
 * unscaled seconds and wrapping back to the first suffix after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTxtAnim : MonoBehaviour {

	public string txt;
	public string[] suffixes;

	Text text;

	void Start(){
		text = GetComponent<Text> ();
		ChangeText ();
	}

	int currentSuffixIndex;

	float nextChangeTime;
	public float changeInterval=0.25f;

	void Update(){
		if (nextChangeTime < Time.unscaledTime) {
			ChangeText ();		
		}
	}

	void ChangeText(){
		text.text = txt + suffixes [currentSuffixIndex];
		currentSuffixIndex ++;
		if (currentSuffixIndex >= suffixes.Length) {
			currentSuffixIndex = 0;
		}

		nextChangeTime = Time.unscaledTime + changeInterval;
	}
}
