// Part of the plain Unity stand-in (not Unity's code): the object model. Object, GameObject, Component,
// Behaviour and MonoBehaviour as Unity documents them: destroyed objects compare equal to null, Awake when a
// component is added to an active object or its object first becomes active, OnEnable/OnDisable as activity
// changes, Instantiate cloning a hierarchy (serialized fields only for game scripts, references inside the
// hierarchy pointed at the clone), Destroy deferred to the end of the frame, FindObjectOfType(s) over the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps Unity's object model in memory. Objects built in the scene are listed in a static
	/// world. Activating, enabling, adding, destroying and cloning all pass through a reconcile
	/// step, which sends Awake, OnEnable, OnDisable and OnDestroy by reflection. Destroy only
	/// queues an object, and the frame loop destroys it later. Instantiate clones a hierarchy while
	/// Awake is held back, then points references inside the hierarchy at the clone.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";
		private static int nextInstanceId = 1;
		private readonly int instanceId = nextInstanceId++;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return instanceId; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

		public static void Destroy(Object obj) { if (Alive(obj)) World.pendingDestroy.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Unity applies this only to a root object and warns for any other; here the root of
			// whatever object is given is kept across loads.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return World.Find(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return World.Find(typeof(T)).Cast<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, keepOnLoad, active = true;
		/// <summary>
		/// A plain field takes any string here, while Unity's tag setter throws for a tag that is
		/// not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			inScene = !World.buildingAsset;
			if (inScene) World.objects.Add(this);
			Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return inScene && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			World.Reconcile(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (inScene) World.components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			// RequireComponent and DisallowMultipleComponent are not looked at here, unlike Unity,
			// which adds required components and refuses a second disallowed one.
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			World.Reconcile(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && go.inScene && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
		}
		public T GetComponentInParent<T>()
		{
			// Every ancestor is searched, active or not, whereas Unity's overload without
			// includeInactive passes over inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public bool CompareTag(string other) { return tag == other; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string other) { return gameObject.CompareTag(other); }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled != value) { isEnabled = value; World.Reconcile(this); } }
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledState;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			// A method name that is not found gives a null MethodInfo and then an exception here,
			// where Unity logs an error and starts nothing.
			MethodInfo m = Messages.Find(GetType(), methodName);
			object routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Scheduler.Start(this, (IEnumerator)routine, methodName);
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

		/// <summary>
		/// When it is due, a method that does not exist is dropped silently, whereas Unity logs an
		/// error.
		/// </summary>
		public void Invoke(string methodName, float time) { Scheduler.invokes.Add(new Scheduler.Invocation { owner = this, method = methodName, due = Time.time + time, frame = Time.frameCount }); }
		public void CancelInvoke(string methodName) { Scheduler.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	/// <summary>Finds and calls Unity messages (Awake, Update, OnTriggerEnter, ...) by name, at any access level.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return cache[(type, name)] = found;
		}

		internal static object Send(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null || target.destroyed) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void SendToObject(GameObject go, string name, object arg)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Send(mb, name, arg);
		}
	}

	/// <summary>The one open scene: its objects and components in creation order, and their life cycle.</summary>
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static bool buildingAsset;
		internal static int holdAwake;

		internal static IEnumerable<Object> Find(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(o => o.activeInHierarchy).Cast<Object>().ToList();
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).Cast<Object>().ToList();
		}

		internal static void Reconcile(GameObject go)
		{
			foreach (Component c in go.components.ToList()) Reconcile(c);
			foreach (Transform child in go.transform.children.ToList()) Reconcile(child.gameObject);
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable/OnDestroy calls in line with its current state.</summary>
		internal static void Reconcile(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			bool active = c.gameObject.activeInHierarchy && !c.destroyed;
			if (active && !mb.awoken && holdAwake == 0)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			bool shouldEnable = mb.awoken && mb.enabled && c.gameObject.activeInHierarchy && !c.destroyed;
			if (shouldEnable != mb.enabledState)
			{
				mb.enabledState = shouldEnable;
				Messages.Send(mb, shouldEnable ? "OnEnable" : "OnDisable");
			}
			if (!c.gameObject.activeInHierarchy || c.destroyed) Scheduler.Stop(mb, co => true);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				c.destroyed = true;
				Reconcile(c);
				if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy");
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			List<Component> comps = go.components.ToList();
			go.destroyed = true;
			foreach (Component c in comps) { c.destroyed = true; Reconcile(c); }
			foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>()) if (mb.awoken) { mb.destroyed = false; Messages.Send(mb, "OnDestroy"); mb.destroyed = true; }
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			Scheduler.invokes.RemoveAll(i => i.owner.gameObject == go);
		}

		internal static void FlushDestroyed()
		{
			while (pendingDestroy.Count > 0)
			{
				List<Object> batch = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}
	}

	/// <summary>Instantiate: clones a hierarchy the way Unity's serialization copies it.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			var map = new Dictionary<Object, Object>();
			World.holdAwake++;
			GameObject clone;
			try
			{
				clone = CloneObject(source, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component src && !(src is Transform))
						CopyFields(src, pair.Value, src.GetType(), map, src.GetType().Assembly == typeof(Object).Assembly);
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				if (parent != null) t.SetParent(parent, false);
				else { t.position = source.transform.position; t.rotation = source.transform.rotation; }
			}
			finally { World.holdAwake--; }
			World.Reconcile(clone);
			return comp != null ? map[comp] : clone;
		}

		private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			bool wasAsset = World.buildingAsset;
			World.buildingAsset = false;
			GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			World.buildingAsset = wasAsset;
			clone.active = source.active;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			if (st is RectTransform srt) ((RectTransform)ct).sizeDelta = srt.sizeDelta;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				GameObject childClone = CloneObject(child.gameObject, map);
				childClone.transform.SetParent(ct, false);
			}
			return clone;
		}

		private static readonly HashSet<Type> bookkeeping = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

		internal static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, bool allFields)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (bookkeeping.Contains(t)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!allFields && !Serialized(f)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.DeclaringType != typeof(Behaviour)) return false;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			// Any struct passes here, while Unity serializes a custom struct field only if its
			// type is marked Serializable.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsSerializable || t.Assembly == typeof(Object).Assembly;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsClass && type != typeof(string) && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, type, map, false);
				return copy;
			}
			return value;
		}
	}
}
