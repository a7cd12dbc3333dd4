/*
 * Reads game settings from remote parameters on every access when the plugin manager is ready. It
 * falls back to defaults when the manager isn't ready or reading or parsing throws: 3 for the ad
 * interval, 0 for ad-free games, and an empty string for the notification message.
 */
using UnityEngine;

public class ParametersFromConfig {

	public static int END_GAME_AD_INTERVAL{
		get{
			try {
				if (PluginManager.IsPluginManagerReady) {
					return int.Parse (PluginManager.GetRemoteParameter ("_GAME_END_GAME_AD_INTERVAL"));
				}
			} catch (System.Exception ex) {	}

			return 3;
		}
	}

	public static int END_GAME_AD_FREE_GAMES{
		get{
			try {
				if (PluginManager.IsPluginManagerReady) {
					return int.Parse (PluginManager.GetRemoteParameter ("_GAME_END_GAME_AD_FREE_GAMES"));
				}
			} catch (System.Exception ex) {	}

			return 0;
		}
	}

	public static string NOTIFICATION_MESSAGE{
		get{
			string notificationMessage=string.Empty;

			try {
				if (PluginManager.IsPluginManagerReady) {
					notificationMessage = PluginManager.GetRemoteParameter ("_GAME_NOTIFICATION_MESSAGE");
				}
			} catch (System.Exception ex) {	}

			return notificationMessage;
		}
	}
}
