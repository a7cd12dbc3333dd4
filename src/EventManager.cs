/*
 * Logs an "ad_watch" analytics event through PluginManager, with the action and the ad type as
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager : MonoBehaviour
{
	private static EventManager instance;
	public static EventManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(EventManager)) as EventManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] EventManager not found!");
				}
			}
			return instance;
		}
	}

	public enum ActionType
	{
		finished,
		quit,
	}

	public enum Ad_Type
	{
		rewarded,
		interstitial,
	}

	public void TrackAdWatchEvent(ActionType action, Ad_Type type)
	{
		// The values sent are the enum member names, so renaming a member changes the reported
		// data.
		PluginManager.LogAnalyticsEvent("ad_watch", new Dictionary<string, string> { {"action", action.ToString()}, {"ad_type", type.ToString()} });
	}
}
