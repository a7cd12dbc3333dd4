/*
 * Merges Unity's pause and focus callbacks into one static paused flag. ApplicationPausedEvent is
 * raised only when that flag changes, so losing focus and then pausing produces one event, not
 * two.
 */
namespace Utils {
    using UnityEngine;

    public class ApplicationPauseHelper : MonoBehaviour {
        public delegate void ApplicationPausedDelegate(bool paused);

        public static event ApplicationPausedDelegate ApplicationPausedEvent;

        public static bool IsApplicationPaused {
            get;
            private set;
        }

        private void OnApplicationPause(bool paused) {
            SetPauseState(paused);
        }

        private void OnApplicationFocus(bool hasFocus) {
            SetPauseState(!hasFocus);

        }

        /// <summary>
        /// Repeated calls with an unchanged state do nothing; listeners receive the new state.
        /// </summary>
        private void SetPauseState(bool paused) {
            if (IsApplicationPaused != paused) {
                IsApplicationPaused = paused;

                if (ApplicationPausedEvent != null) {
                    ApplicationPausedEvent(paused);
                }
            }
        }
    }
}
