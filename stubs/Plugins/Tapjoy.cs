// Stand-in for the Tapjoy SDK's Unity bindings that TapjoyUnityInit calls (ApiBindingAndroid,
// UnityCompat.UnityDependency, UnityCompat.SceneCompat): not the vendor's code. Nothing native is
// installed; the scene calls are recorded in UnityDependency.Events and printed, one line each.
using System;
using System.Collections.Generic;
using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static bool Installed { get; private set; }

        public static void Install()
        {
            Installed = true;
            UnityDependency.Record("install");
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    /// <summary>What the Tapjoy side gets from Unity: delegates set by TapjoyUnityInit, scene callbacks.</summary>
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        /// <summary>Recorded calls, e.g. "install", "loaded Main (mode 0)", "unloaded Main", "active Main -> Shop".</summary>
        public static readonly List<string> Events = new List<string>();

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene) =>
            Record("active " + oldScene?.Name + " -> " + newScene?.Name);

        public static void OnSceneLoaded(SceneCompat scene, int mode) => Record("loaded " + scene?.Name + " (mode " + mode + ")");

        public static void OnSceneUnloaded(SceneCompat scene) => Record("unloaded " + scene?.Name);

        /// <summary>Clears the records only: TapjoyUnityInit sets the delegates once per process.</summary>
        public static void Reset() => Events.Clear();

        internal static void Record(string line)
        {
            Events.Add(line);
            UnityEngine.Debug.Log("[Tapjoy] " + line);
        }
    }

    /// <summary>A scene as Tapjoy sees it (only its name is kept here).</summary>
    public sealed class SceneCompat
    {
        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
