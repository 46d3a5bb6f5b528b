// Stand-in for the Unity engine's player loop: messages found by name, coroutines, Destroy at the
// end of the frame and scene loads through the scene builder that the start sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static bool loading;
		static string pendingLevel;

		/// <summary>Builds the named scene as the engine would from its scene file.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Exceptions thrown by the scripts, printed and kept, as the engine goes on.</summary>
		public static List<Exception> Errors = new List<Exception>();

		public static string LoadedLevel { get; private set; }

		public static void Frame()
		{
			foreach (MonoBehaviour b in LiveBehaviours()) {
				if (!b.started && b.gameObject.activeInHierarchy && b.enabled && !b.destroyed) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in LiveBehaviours()) {
				if (b.started && b.gameObject.activeInHierarchy && b.enabled && !b.destroyed) {
					Send(b, "Update");
				}
			}
			foreach (Coroutine c in routines.ToArray()) {
				if (!c.done && (c.waiting == null || c.waiting())) {
					Step(c);
				}
			}
			routines.RemoveAll(c => c.done);
			EndOfFrame();
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour b) {
						list.Add(b);
					}
				}
			}
			return list;
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue) {
					DestroyNow(o);
				}
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in objects.ToArray()) {
					if (go.transform.parent == null && !go.keep) {
						DestroyNow(go);
					}
				}
				Build(level);
			}
		}

		/// <summary>
		/// No OnDestroy message is sent to destroyed behaviours in this stub, unlike Unity, which
		/// calls OnDestroy on each awoken MonoBehaviour of a destroyed object.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) {
				return;
			}
			GameObject go = o as GameObject;
			if (go == null) {
				Component component = (Component)o;
				if (component.gameObject.activeInHierarchy && component.awoken) {
					Send(component, "OnDisable");
				}
				component.gameObject.components.Remove(component);
				component.destroyed = true;
				StopRoutines(c => c.owner == component);
				return;
			}
			if (go.activeInHierarchy) {
				ActiveChanged(go, false);
			}
			if (go.transform.parent != null) {
				go.transform.parent.children.Remove(go.transform);
				go.transform.parentValue = null;
			}
			foreach (GameObject each in Hierarchy(go)) {
				each.destroyed = true;
				foreach (Component c in each.components) {
					c.destroyed = true;
				}
				objects.Remove(each);
			}
		}

		/// <summary>The scenes in the build, which SceneBuilder builds.</summary>
		public static string[] SceneNames = new string[0];

		/// <summary>Application.LoadLevel: the scene changes at the end of the frame.</summary>
		internal static void LoadLevel(string name)
		{
			if (Array.IndexOf(SceneNames, name) < 0) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = name;
		}

		/// <summary>Builds a scene with messages held back, then wakes what is active in it.</summary>
		public static void Build(string level)
		{
			LoadedLevel = level;
			List<GameObject> before = new List<GameObject>(objects);
			loading = true;
			try {
				SceneBuilder(level);
			} finally {
				loading = false;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (!before.Contains(go) && go.transform.parent == null && go.activeSelf && !go.destroyed) {
					ActiveChanged(go, true);
				}
			}
		}

		/// <summary>Takes a built hierarchy out of the scene: it gets no messages until instantiated.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root)) {
				go.prefab = true;
				objects.Remove(go);
			}
			return root;
		}

		/// <summary>Destroys every object and coroutine, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) {
				go.destroyed = true;
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear();
			routines.Clear();
			destroyQueue.Clear();
			Errors.Clear();
			pendingLevel = null;
			LoadedLevel = null;
		}

		internal static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			foreach (Transform child in root.transform.children) {
				list.AddRange(Hierarchy(child.gameObject));
			}
			return list;
		}

		public static List<GameObject> Roots()
		{
			return objects.FindAll(go => go.transform.parent == null);
		}

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.prefab || loading) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (active) {
					Wake(c);
				} else if (c.awoken) {
					if (c is Behaviour b && b.enabled) {
						Send(c, "OnDisable");
					}
					StopRoutines(r => r.owner == c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					ActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) {
				Send(c, "OnEnable");
			}
		}

		static void StopRoutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine r in routines) {
				if (match(r)) {
					r.done = true;
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (m != null) {
					return m;
				}
			}
			return null;
		}

		static void Send(Component c, string message)
		{
			if (!(c is MonoBehaviour)) {
				return;
			}
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null || m.GetParameters().Length > 0) {
				return;
			}
			try {
				object result = m.Invoke(c, null);
				if (result is IEnumerator routine) {
					Start((MonoBehaviour)c, null, routine);
				}
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		/// <summary>Prints an exception of the scripts and keeps it; the engine goes on.</summary>
		public static void Report(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine Start(MonoBehaviour owner, string name, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
			routines.Add(c);
			Step(c);
			return c;
		}

		// Runs a coroutine to its next yield, and sets what it waits for.
		static void Step(Coroutine c)
		{
			c.waiting = null;
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				c.done = true;
				Report(e);
				return;
			}
			// Only WaitForSeconds and WWW are waited on. Any other yielded value, including
			// another Coroutine or a WaitForEndOfFrame, lets the routine go on in the next frame.
			// Unity instead waits for a yielded coroutine to finish.
			if (c.routine.Current is WaitForSeconds wait) {
				float until = Time.time + wait.seconds;
				c.waiting = () => Time.time >= until;
			} else if (c.routine.Current is WWW www) {
				c.waiting = () => www.isDone;
			}
		}

		/// <summary>Instantiate: clones the hierarchy with its components and their field values;
		/// references inside the original point to the clone's own parts.</summary>
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneObject(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values) {
				if (o is Component component) {
					Remap(component, map);
				}
			}
			if (copy.activeSelf && !loading) {
				ActiveChanged(copy, true);
			}
			return map[original];
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelfValue;
			copy.components.Clear();
			map[source] = copy;
			foreach (Component c in source.components) {
				Component cc = (Component)c.CloneShallow();
				cc.gameObject = copy;
				cc.awoken = false;
				cc.started = false;
				if (cc is Transform t) {
					t.children = new List<Transform>();
					t.parentValue = null;
					copy.transform = (RectTransform)t;
				}
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneObject(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Only fields holding an Object or an array get a remapped copy, so a List or other
		/// collection stays shared between the original and the clone. Unity's Instantiate gives
		/// the clone its own copy of each serialized field.
		/// </summary>
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if (f.DeclaringType == typeof(Transform)) {
						continue;
					}
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) {
						f.SetValue(c, mapped);
					} else if (value is Array array) {
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++) {
							if (copy.GetValue(i) is Object item && map.TryGetValue(item, out Object mappedItem)) {
								copy.SetValue(mappedItem, i);
							}
						}
						f.SetValue(c, copy);
					}
				}
			}
		}
	}
}
