// Stand-in for Unity (not Unity's code): the player loop, scene loading and Instantiate's copy.
// Engine is not part of Unity: the host drives the stand-in through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameTime = 1f / 30f;

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		internal static int? pendingLoad;
		internal static int loadedLevel;

		// ---- driver ----
		public static void Frame()
		{
			if (pendingLoad.HasValue) { int i = pendingLoad.Value; pendingLoad = null; LoadScene(i); }
			Time.Advance(frameTime);
			Input.BeginFrame();
			GUI.BeginFrame();
			Wake();
			RunStarts();
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Send("FixedUpdate");
				foreach (var a in AllComponents<NavMeshAgent>()) a.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Send("Update");
			foreach (var c in coroutines.ToList()) if (!c.done && c.lastStep != Time.frameCount && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done);
			Send("LateUpdate");
			// Each behaviour's OnGUI runs once per frame here, whereas Unity calls OnGUI several
			// times a frame, at least once for layout and once for repaint, and again for each
			// input event.
			Send("OnGUI");
			foreach (var d in destroyQueue.ToList())
				if (d.Value <= Time.timeValue) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			double t0 = Time.timeValue, u0 = Time.unscaledTimeValue;
			while (Time.timeScale == 0 ? Time.unscaledTimeValue - u0 < seconds - 1e-5 : Time.timeValue - t0 < seconds - 1e-5) Frame();
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }

		public static void LoadScene(int index)
		{
			if (!scenes.ContainsKey(index)) { Debug.LogWarning("scene " + index + " is not registered"); return; }
			foreach (var go in objects.ToList()) if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			loadedLevel = index;
			building++;
			try { scenes[index].Value(); }
			finally { building--; }
			Wake();
		}

		public static List<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		public static string Path(GameObject go) { return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name; }

		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear();
			pendingLoad = null; loadedLevel = 0; building = 0;
			Resources.registry.Clear();
			Time.Reset();
			Input.Reset();
			GUI.clicks.Clear();
			PlayerPrefs.Reload();
			Random.Reseed();
			EventSystems.EventSystem.pointerOverGameObject = false;
		}

		// ---- lifecycle ----
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (building == 0 && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Wake()
		{
			foreach (var mb in behaviours.ToList()) if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
		}

		static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (stopCoroutines) StopCoroutines(mb);
			if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		internal static void ActivationChanged(GameObject go)
		{
			foreach (var g in go.transform.Hierarchy())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (!g.activeInHierarchy) Deactivate(mb, true);
					else if (building == 0 || mb.awoken) Activate(mb);
				}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.enabledValue) Deactivate(mb, false);
			else if (mb.awoken && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		static void RunStarts()
		{
			while (true)
			{
				var list = behaviours.Where(b => b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled).ToList();
				if (list.Count == 0) return;
				foreach (var mb in list) if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
			}
		}

		static void Send(string message)
		{
			foreach (var mb in behaviours.ToList()) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
		}

		static void Call(MonoBehaviour mb, string name)
		{
			var type = mb.GetType();
			var key = (type, name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				// A message method that returns IEnumerator is started as a coroutine whatever its
				// name, Awake and Update included, while Unity runs only some messages, such as
				// Start, as coroutines.
				if (m.Invoke(mb, null) is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		}

		internal static IEnumerable<Object> Behaviours(Type type)
		{
			return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		internal static IEnumerable<T> AllComponents<T>() where T : Component { return Behaviours(typeof(T)).Cast<T>().ToList(); }

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeValue + t)); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			// A Transform passed on its own to destroy falls into the empty Transform branch and
			// is left as it is, with no message, while Unity refuses to destroy a Transform and
			// logs an error.
			if (obj is GameObject go)
			{
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (var g in go.transform.Hierarchy().ToList())
				{
					foreach (var c in g.components.ToList()) DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Transform) { }
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Deactivate(mb, true);
				if (mb.awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null || mb.destroyed) return null; // Unity starts none on a destroyed behaviour
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (var c in coroutines) if (c.owner == (object)mb) c.done = true; }

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.timeValue >= c.resumeAt;
				case Coroutine inner: return inner.done;
				case WWW www: return www.isDone;
				// Any other yielded value, null included, lets the routine resume in the next
				// frame's pass after Update; Unity does this for null but resumes yields such as
				// WaitForEndOfFrame and WaitForFixedUpdate at other points in the frame.
				default: return true;
			}
		}

		static void Step(Coroutine c)
		{
			c.lastStep = Time.frameCount;
			c.wait = null;
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.timeValue + w.seconds;
				return;
			}
		}

		// ---- Instantiate: a deep copy whose references into the copied hierarchy point at the copy ----
		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A non-GameObject original is copied with MemberwiseClone, a shallow copy, so its
				// arrays, lists and serializable class fields stay shared with the original,
				// whereas Unity's Instantiate gives the copy its own serialized data.
				var asset = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			if (parent != null) { t.parentValue = parent; parent.children.Add(t); }
			else { t.localPosition = src.transform.position; t.localRotation = src.transform.rotation; }
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			foreach (var pair in map.ToList()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (var g in copy.transform.Hierarchy())
				foreach (var mb in g.components.OfType<MonoBehaviour>()) behaviours.Add(mb);
			if (building == 0 && copy.activeInHierarchy)
				foreach (var g in copy.transform.Hierarchy())
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Activate(mb);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var st = src.transform;
			var go = st is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.layer = src.layer; go.tag = src.tag; go.activeSelfValue = src.activeSelfValue;
			var t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
			map[src] = go; map[st] = t;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (var child in st.children)
			{
				var ct = CloneTree(child.gameObject, map).transform;
				ct.parentValue = t; t.children.Add(ct);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool own = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (own || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		static bool Serialized(FieldInfo f)
		{
#pragma warning disable SYSLIB0050
			return !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);
#pragma warning restore SYSLIB0050
		}

		static bool SerializableType(Type t, bool container)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (container && t.IsArray && t.GetArrayRank() == 1) return SerializableType(t.GetElementType(), false);
			if (container && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0], false);
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			// Every UnityEvent in the copy starts empty, so listeners set up on the original are
			// not carried over, unlike Unity, which copies an event's persistent listeners with
			// the rest of the serialized data.
			if (v is Events.UnityEventBase) return Activator.CreateInstance(t);
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in l) n.Add(CopyValue(x, map, depth + 1));
				return n;
			}
			if (depth > 8 || t.Assembly == typeof(Object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
