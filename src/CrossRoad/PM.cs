/*
 * A persistent singleton that reads typed remote parameters through PluginManager. When
 * RegisterNotification is called, it schedules two local reminders with the same text and stores
 * the first reminder's due time in PlayerPrefs.
 */
namespace CrossRoad
{
    using UnityEngine;

    using System;

    public class PM:MonoBehaviour
    {
        public static PM Instance = null;

        public static int GamesAdsCounter = 0;
        public static int DeadsAdsCounter = 0;

        static public event Action VideoWatched;

        /// <summary>
        /// Boolean.TryParse ignores case, so "True" and "true" both give true; a missing or
        /// unparsable value leaves result false.
        /// </summary>
        public static bool GetRemoteParameterBool(string key) {
            var value = PluginManager.GetRemoteParameter(key);
            bool result = false;
            Boolean.TryParse(value, out result);
            return result;
        }
        /// <summary>
        /// An unparsable value such as "12a" leaves result at 0.
        /// </summary>
        public static int GetRemoteParameterInt(string key) {
            var value = PluginManager.GetRemoteParameter(key);
            int result = 0;
            Int32.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// When true, RegisterNotification uses the 60- and 120-second schedule; otherwise it uses
        /// the 24- and 48-hour one.
        /// </summary>
        bool test = false;
        /// <summary>
        /// Awake runs for every object in a scene before any Start, so a second copy already sees
        /// Instance set to the first and destroys its whole GameObject here.
        /// </summary>
        void Start()
        {
            if (Instance==this)
            {
            }
            else
                Destroy(this.gameObject);
        }
        /// <summary>
        /// The first instance is detached from its parent before DontDestroyOnLoad, which keeps
        /// only root objects alive across scene loads.
        /// </summary>
        void Awake() 
        {
            if (Instance == null) 
            {
                gameObject.transform.parent=null;
                DontDestroyOnLoad(gameObject);
                Instance = this;

            }
            
        }

        public void RegisterNotification() {
            if (test) {
                LevelWinNotificationSeconds();
            } else {
                LevelWinNotification();
            }
        }

        public void LevelWinNotification() {
            // ts is the seconds since the Unix epoch in UTC; adding 24 hours gives the int stored
            // below, while the notifications themselves use local DateTime.Now.
            TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));

            PluginManager.RegisterPush();
            PlayerPrefs.SetInt("SheduledLocalNotificationTime", (int)( ts + new TimeSpan(24,0,0) ).TotalSeconds); // add 24 hours in delay
            string sheduledNotificationText = "Don't you wanna crash something today? It's time to hit the road... And everything on it!";
            PluginManager.ScheduleGameNotification(sheduledNotificationText, DateTime.Now.AddHours(24));
            PluginManager.ScheduleGameNotification(sheduledNotificationText, DateTime.Now.AddHours(48));
        }

        public void LevelWinNotificationSeconds() {
            TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));

            PluginManager.RegisterPush();
            PlayerPrefs.SetInt("SheduledLocalNotificationTime", (int)( ts + new TimeSpan(0, 0, 60) ).TotalSeconds ); // add 60 secods in delay
            string sheduledNotificationText = "Don't you wanna crash something today? It's time to hit the road... And everything on it!";
            PluginManager.ScheduleGameNotification(sheduledNotificationText, DateTime.Now.AddSeconds(60));
            PluginManager.ScheduleGameNotification(sheduledNotificationText, DateTime.Now.AddSeconds(120));
        }
    }
}
