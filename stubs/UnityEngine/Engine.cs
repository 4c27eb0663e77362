// Part of the stand-in for the Unity engine: the host hooks (Frame, Run, input, Log) and the frame loop
// (lifecycle calls, coroutines, Instantiate and Destroy) that Unity runs for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Debug.Log, print, sounds played ("play <clip>") and exceptions caught, in order.
		public static readonly List<string> Log = new List<string>();
		public static float DeltaTime = 0.05f;
		public static Vector3 MousePosition;
		public static float Scroll;

		public static void Press(KeyCode key)
		{
			Input.tapped.Add(key); Input.down.Add(key);
			if (key >= KeyCode.A && key <= KeyCode.Z) Input.typed += (char)('a' + (key - KeyCode.A));
			else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) Input.typed += (char)('0' + (key - KeyCode.Alpha0));
			else if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) Input.typed += (char)('0' + (key - KeyCode.Keypad0));
		}
		public static void Hold(KeyCode key) { if (Input.held.Add(key)) Input.down.Add(key); }
		public static void Release(KeyCode key) { if (Input.held.Remove(key)) Input.up.Add(key); }

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
		internal static double time;
		internal static float deltaTime, fixedDeltaTime = 0.02f;
		internal static int frameCount;
		static double fixedTime;

		public static void Run(float seconds)
		{
			double end = time + seconds - DeltaTime * 0.001;
			while (DeltaTime > 0 && time < end) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			deltaTime = DeltaTime;
			time += DeltaTime;
			foreach (MonoBehaviour b in Behaviours()) StartIfNeeded(b);
			float frameDelta = deltaTime;
			while (fixedTime + fixedDeltaTime <= time + 1e-6)
			{
				fixedTime += fixedDeltaTime;
				deltaTime = fixedDeltaTime;
				Each("FixedUpdate");
				Resume(3);
			}
			deltaTime = frameDelta;
			Each("Update");
			Resume(0);
			Each("LateUpdate");
			try { BeginGUI(); } catch (Exception e) { Report(e); }
			// OnGUI runs once a frame here, while Unity calls it for each GUI event, which means
			// at least a layout pass and a repaint pass every frame.
			Each("OnGUI");
			try { EndGUI(); } catch (Exception e) { Report(e); }
			Resume(2);
			foreach (var p in pendingDestroys.ToArray())
				if (p.at <= time + 1e-6) { pendingDestroys.Remove(p); DestroyNow(p.obj); }
			Input.EndFrame();
			Scroll = 0;
		}

		// Enabled behaviours of active scene objects, in creation order.
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b && Runs(b)) list.Add(b);
			return list;
		}
		static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.awoken && b.go != null && !b.go.destroyed && b.go.activeInHierarchy;
		static void StartIfNeeded(MonoBehaviour b)
		{
			if (b.started || !Runs(b)) return;
			b.started = true;
			Call(b, "Start");
		}
		static void Each(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!Runs(b)) continue;
				StartIfNeeded(b);
				if (Runs(b)) Call(b, method);
			}
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		// The most derived instance method of that name (any access) with that many parameters, walking base types.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (methodCache.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methodCache[(type, name, parameters)] = m;
		}
		// Calls a message method if the behaviour has it; an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour b, string method)
		{
			MethodInfo m = FindMethod(b.GetType(), method, 0);
			if (m == null) return;
			try
			{
				if (m.Invoke(b, null) is IEnumerator e) StartRoutine(b, e, method);
			}
			catch (Exception e) { Report(e); }
		}
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Log.Add(e.GetType().Name + ": " + e.Message);
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
				if (t != null) break;
			}
			return typeCache[name] = t;
		}

		internal static void AwakeBehaviour(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}
		// Awake for behaviours of an active scene object (and its children) that have not had it.
		internal static void Awaken(GameObject g)
		{
			if (!g.inScene || g.destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) AwakeBehaviour(b);
			foreach (Transform child in g.transform.children.ToArray()) Awaken(child.gameObject);
		}

		// Coroutines: a step runs to the next yield; what it yields says when it goes on.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			if (routine == null) { c.done = true; return c; }
			if (owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true; return c;
			}
			routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { Finish(c); return; }
			object y = c.routine.Current;
			c.frame = frameCount;
			// Any yielded value not handled below counts as yield null and resumes on the next
			// frame. Unity instead waits on its own yield instructions, such as an AsyncOperation,
			// until they finish.
			c.waitKind = 0;
			if (y is WaitForSeconds w) { c.waitKind = 1; c.until = time + w.seconds; }
			else if (y is WaitForEndOfFrame) c.waitKind = 2;
			else if (y is WaitForFixedUpdate) c.waitKind = 3;
			else if (y is Coroutine other && !other.done) { c.waitKind = 4; c.waitFor = other; }
		}
		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			foreach (Coroutine waiting in routines.ToArray())
				if (!waiting.done && waiting.waitKind == 4 && waiting.waitFor == c && Alive(waiting)) Step(waiting);
		}
		static bool Alive(Coroutine c)
		{
			if (!c.done && c.owner && c.owner.go && c.owner.go.activeInHierarchy) return true;
			c.done = true;
			return false;
		}
		// Resumes the coroutines due in this phase: 0 after Update, 2 at the end of the frame, 3 after FixedUpdate.
		static void Resume(int phase)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (!Alive(c)) continue;
				bool due = phase == 0 ? (c.waitKind == 0 && frameCount > c.frame) || (c.waitKind == 1 && frameCount > c.frame && time >= c.until - 1e-5)
					: phase == c.waitKind;
				if (due) Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c);
				g.transform.SetParentLocal(null);
				scene.Remove(g);
			}
			else if (obj is Transform t) { Debug.LogError("Can't destroy Transform component of '" + t.name + "'."); return; }
			else if (obj is Component c) { DestroyComponent(c); c.go?.components.Remove(c); }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
			c.destroyed = true;
		}

		// Instantiate: clones a GameObject with its children and components into the scene.
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
			root.transform.localScale = source.transform.localScale;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) { CopyFields(c, pair.Value, map); ((Component)pair.Value).OnCloned(); }
			var made = map.Values.OfType<GameObject>().ToList();
			foreach (GameObject g in made) { g.inScene = true; scene.Add(g); }
			foreach (GameObject g in made) Awaken(g);
			return map[original];
		}
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.SetParentLocal(parent);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}
		// Shallow copy of the instance fields declared below Component (engine bookkeeping marked [NonSerialized] excepted),
		// references into the cloned hierarchy remapped to the clone's own objects.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			// Unity copies only serialized fields and gives the clone its own copies of serialized
			// lists. This copies every field of the game's own types by reference, private and
			// [NonSerialized] ones included. The only exception is an Object array that holds
			// cloned objects, which is copied and remapped.
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized && t.Assembly == typeof(Object).Assembly) continue;
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					else if (v is Object[] arr && arr.Any(x => x is object && map.ContainsKey(x)))
					{
						var copy = (Object[])arr.Clone();
						for (int i = 0; i < copy.Length; i++) if (copy[i] is object && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
						v = copy;
					}
					f.SetValue(to, v);
				}
		}
	}
}
