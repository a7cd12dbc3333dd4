/*
 * Builds a pool of labelsBufferLength label objects by cloning the first child, and hides them all
 * whenever a level load begins. Names come from a text asset, one per newline-separated line.
 * After a level load finishes, the label generator is called.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour {

	public TextAsset namesFile;
	string[] names;
	public Sprite[] flagSprites;

	MultiplayerLabel[] labels;

	[System.Serializable]
	public class FixedFlagID{
		public int fromNameID;
		public int toNameID;
		public int flagID;
	}
	public FixedFlagID[] fixedFlagID;

	public int labelsBufferLength=10;

	void Awake(){
		names = namesFile.text.Split ('\n');
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;

		labels = new MultiplayerLabel[labelsBufferLength];

		// The existing first child fills slot 0, so only labelsBufferLength - 1 clones are made,
		// each parented under this object.
		GameObject first = transform.GetChild (0).gameObject;

		for (int i = 0; i < labelsBufferLength; i++) {
			if (i == 0) {
				labels [i] = first.GetComponent<MultiplayerLabel> ();
			} else {
				GameObject newObj=Instantiate (first);
				newObj.transform.parent = transform;
				labels [i] = newObj.GetComponent<MultiplayerLabel> ();
			}	
		}

	}

	void HandleLevelLoadStarts ()
	{
		for (int i = 0; i < labels.Length; i++) {
			labels [i].Disable ();
		}
	}

	void HandleLevelLoadIsDone ()
	{
		GenerateRandomLabels ();
	}

	void GenerateRandomLabels(){

	}
}
