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
			return PlayerPrefs.GetInt(vibrationPrefsKey, 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(vibrationPrefsKey, value ? 1 : 0);
		}
	}

	private void Awake()
	{
		if(audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
		}
	}

	public void PlaySound(ClipType clipType, float volume = 1, float pitch = 1)
	{
		if(audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
		}
		int index = (int)clipType;
		if(audioSource == null || clips == null || index >= clips.Length || clips[index] == null)
		{
			return;
		}
		audioSource.pitch = pitch;
		audioSource.PlayOneShot(clips[index], volume);
	}
}
