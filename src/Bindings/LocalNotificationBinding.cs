/*
 * Clears scheduled game notifications at start and whenever the app resumes, and asks PM to
 * schedule reminders when the app pauses. It learns of both through ApplicationPauseHelper's
 * static event, and OnDestroy unsubscribes so that static event never calls a destroyed component.
 */
namespace Bindings {
    using UnityEngine;
    using Utils;

    public class LocalNotificationBinding : MonoBehaviour {
        public static bool test = true;

        private void OnDestroy() {
            ApplicationPauseHelper.ApplicationPausedEvent -= ApplicationPaused;
        }

        private void Start() {
            ClearNotifications();
            ApplicationPauseHelper.ApplicationPausedEvent += ApplicationPaused;
        }

        void GameManager_OnCityChanged(int level) {
        }

        private void ApplicationPaused(bool paused) {
            if (paused) {
                CrossRoad.PM.Instance.RegisterNotification();
            } else {
                ClearNotifications();
            }
        }

        private void ClearNotifications() {
            PluginManager.ClearGameNotifications();
        }
    }
}
