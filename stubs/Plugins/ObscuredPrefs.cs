// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: not the vendor's code, no obscuring.
// Values are kept through UnityEngine.PlayerPrefs under their own keys ("obs_" + key), as the
// obscured store keeps its keys apart from plain PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public const string KeyPrefix = "obs_";

        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(KeyPrefix + key, defaultValue);

        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(KeyPrefix + key, value);
    }
}
