// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's static services and small types:
// Application, Screen, Debug (prints to the console), PlayerPrefs (in memory), JsonUtility.ToJson,
// Handheld (counts vibrations), the enums KeyCode, Space, ForceMode, RigidbodyInterpolation2D,
// NetworkReachability, and the inspector attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static bool isEditor => false;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        /// <summary>How many times Vibrate was called (a record for the host).</summary>
        public static int vibrateCount;

        public static void Vibrate() => vibrateCount++;
    }

    /// <summary>Prints to Console.Out as "[Log] …", "[Error] …", "[Exception] …".</summary>
    public static class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("Log", message);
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
        public static void SetInt(string key, int value) => values[key] = value;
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

    public enum KeyCode { Escape = 27, Space = 32, E = 101 }

    public enum Space { World = 0, Self = 1 }

    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public enum RigidbodyInterpolation2D { Interpolate = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute { }
}
