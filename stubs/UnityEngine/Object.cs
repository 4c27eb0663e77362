// Part of the stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutine classes, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		internal virtual string GetName() => objName;
		internal virtual void SetName(string value) { objName = value; }
		public string name { get { return GetName(); } set { SetName(value); } }
		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && IsNull(this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroys.Add((obj, Engine.time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static Object Instantiate(Object original) => Engine.Clone(original, null, Quaternion.identity);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in Engine.scene.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, activeSelfValue = true;
		string tagValue = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			var t = new Transform { go = this };
			components.Add(t);
			this.inScene = inScene;
			if (inScene) Engine.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag, and null becomes "Untagged". Unity throws for a tag
		/// that is not defined in its tag manager.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		public bool CompareTag(string tag) => tagValue == tag;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { activeSelfValue = value; if (value) Engine.Awaken(this); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + componentType);
				return null;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b && inScene && activeInHierarchy) Engine.AwakeBehaviour(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(components.Where(c => type.IsInstanceOfType(c)));
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Collect(type, includeInactive, list);
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public Camera camera => GetComponent<Camera>();

		static IEnumerable<GameObject> Live => Engine.scene.ToArray().Where(g => !g.destroyed && g.activeInHierarchy);
		public static GameObject Find(string name)
		{
			if (!name.Contains('/')) return Live.FirstOrDefault(g => g.name == name);
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject root in Live.Where(g => g.transform.parent == null && g.name == parts[0]))
			{
				Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal override string GetName() => go != null ? go.name : base.GetName();
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
		// Called on a clone made by Instantiate after its fields were copied.
		internal virtual void OnCloned() { }

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;
		public AudioSource audio => go.audio;
		public Light light => go.light;
		public Camera camera => go.camera;
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// The setter only stores the flag and runs no callbacks of its own. Unity's setter runs
		/// OnEnable or OnDisable when the value changes.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r;
			try { r = m.Invoke(this, value == null ? null : new[] { value }); }
			catch (Exception e) { Engine.Report(e); return null; }
			return r is IEnumerator e2 ? Engine.StartRoutine(this, e2, methodName) : null;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in Engine.routines) if (c.owner == (object)this && c.method == methodName) c.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.routines) if (c.owner == (object)this && c.routine == routine) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.routines) if (c.owner == (object)this) c.done = true; }
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal int waitKind, frame; // waitKind: 0 next frame, 1 seconds, 2 end of frame, 3 fixed update, 4 another coroutine
		internal double until;
		internal Coroutine waitFor;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This only builds the object through its constructor. Unity's CreateInstance also runs
		/// the new object's Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	[AttributeUsage(AttributeTargets.Method)] public sealed class RPCAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
	public enum Space { World, Self }
}
