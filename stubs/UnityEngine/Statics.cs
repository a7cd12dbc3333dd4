// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's static services and small types:
// Application, Screen, Debug (prints to the console), PlayerPrefs (in memory), JsonUtility.ToJson,
// Handheld (counts vibrations), the enums KeyCode, Space, ForceMode, RigidbodyInterpolation2D, RuntimePlatform,
// NetworkReachability, and the inspector attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Clears the static state of the math/holder part of the stand-in; hooked to EngineHost.OnReset
    /// when the assembly loads (EngineHost.Reset may call Reset() directly instead).</summary>
    internal static class StandInStatics
    {
#pragma warning disable CA2255 // a module initializer in a library: only to hook the reset, no other work
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() => EngineHost.OnReset += Reset;
#pragma warning restore CA2255

        internal static void Reset()
        {
            Random.Reset();
            PlayerPrefs.DeleteAll();
            AudioListener.Reset();
            AudioSource.ResetRecords();
            RenderSettings.Reset();
            Handheld.vibrateCount = 0;
            Application.Reset();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>What internetReachability answers; the host may change it (same assembly).</summary>
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>How many times Quit was asked (the stand-in does not exit).</summary>
        internal static int quitRequests;

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => reachability;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";

        public static void Quit() => quitRequests++;

        internal static void Reset()
        {
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitRequests = 0;
            targetFrameRate = -1;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
    }

    public static class Handheld
    {
        /// <summary>How many times Vibrate was called (a record for the host).</summary>
        public static int vibrateCount;

        public static void Vibrate() => vibrateCount++;
    }

    /// <summary>Prints to Console.Out as "[Log] …", "[Warning] …", "[Error] …", "[Exception] …".</summary>
    public static class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);

        public static void LogException(Exception exception) =>
            Write("Exception", exception == null ? null : exception.GetType().FullName + ": " + exception.Message);

        private static void Write(string kind, object message) =>
            Console.Out.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
    }

    /// <summary>Kept in memory only; a Get of a key set with another type answers the default, as in Unity.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? string.Empty;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }

    /// <summary>ToJson writes the public fields and [SerializeField] private fields (no properties, no
    /// [NonSerialized] or delegate fields), as Unity's JsonUtility does; a primitive or string gives "{}".</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Plain = Options(false), Pretty = Options(true);

        private static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(FieldsOnly);
            return new JsonSerializerOptions
            {
                IncludeFields = true, WriteIndented = indented, TypeInfoResolver = resolver,
                ReferenceHandler = ReferenceHandler.IgnoreCycles,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
        }

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    info.Properties.RemoveAt(i);
            }
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(SerializeField)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string) return "{}";
            return JsonSerializer.Serialize(obj, t, prettyPrint ? Pretty : Plain);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum Space { World = 0, Self = 1 }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
