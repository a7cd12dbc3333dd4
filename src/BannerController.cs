/*
 * Shows the banner ad through PluginsBinding after a delay: one second after start, and again each
 * time RefreshBanner is called.
 */
using UnityEngine;

public class BannerController : MonoBehaviour
{
	private static BannerController instance;
	public static BannerController Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(BannerController)) as BannerController;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] BannerController not found!");
				}
			}
			return instance;
		}
	}

	void Start()
	{
		RefreshBanner(1f);
	}

	public void RefreshBanner(float delay)
	{
		// Invoke finds the method by this name string, so renaming ShowBanner also needs this
		// string changed.
		Invoke("ShowBanner", delay);
	}

	private void ShowBanner()
	{
		PluginsBinding.Instance.ShowBanner();
	}
}
