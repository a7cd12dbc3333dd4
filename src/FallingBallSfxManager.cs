/*
 * Plays one-shot clips, chosen by ClipType, on this object's AudioSource, and reads the vibration
 * setting from PlayerPrefs.
 */
using UnityEngine;

public class FallingBallSfxManager : MonoBehaviour
{
	private static FallingBallSfxManager instance;
	public static FallingBallSfxManager Instance
	{
		get
		{
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(FallingBallSfxManager)) as FallingBallSfxManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] FallingBallSfxManager not found!");
				}
			}
			return instance;
		}
	}

	public enum ClipType
	{
		shootCar,
		carDrift,
		coin,
		fireworks1,
		fireworks2,
		trainHorn1,
		trainHorn2,
		trainHorn3,
		lotteryBlink,
		scoreUp,
	}

	//index = ClipType
	public AudioClip[] clips;

	private AudioSource audioSource;

	private const string vibrationPrefsKey = "vibration";

	public bool vibrationEnabled
	{
		get
		{
			// A missing key counts as on, so vibration is enabled by default; any stored value
			// other than 1 means off.
			return PlayerPrefs.GetInt(vibrationPrefsKey, 1) == 1;
		}
	}

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	public void PlaySound(ClipType clipType, float volume = 1, float pitch = 1)
	{
		// The pitch stays on the source after the call; the default of 1 puts it back for later
		// sounds.
		audioSource.pitch = pitch;
		audioSource.PlayOneShot(clips[(int)clipType], volume);
	}
}
