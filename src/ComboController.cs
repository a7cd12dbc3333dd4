/*
 * Holds a combo counter that AddCombo raises by one and ResetCombo sets back to zero. Other code
 * reads the public field directly.
 */
using UnityEngine;

public class ComboController : MonoBehaviour
{
	private static ComboController instance;
	public static ComboController Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ComboController)) as ComboController;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] ComboController not found!");
				}
			}
			return instance;
		}
	}

	public int combo;

	public void AddCombo()
	{
		combo++;
	}

	public void ResetCombo()
	{
		combo = 0;
	}
}
