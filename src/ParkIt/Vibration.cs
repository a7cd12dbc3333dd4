/*
 * Triggers a device vibration through Unity's Handheld.Vibrate.
 */
using UnityEngine;

namespace ParkIt
{
	public static class Vibration
	{
		public static void PlaySlightVibe()
		{
			Handheld.Vibrate();
		}
	}
}
