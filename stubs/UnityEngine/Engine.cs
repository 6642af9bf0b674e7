// Stand-in for the Unity engine: what the engine does between the scripts, written from Unity's rules that
// the scripts rely on: scenes built then woken, Awake/OnEnable/Start/OnDisable, one frame (Start,
// FixedUpdate, Update, coroutines, LateUpdate, Destroy), messages, prefabs and Instantiate.
// The host (the example, the tests) registers scenes, runs frames and clears the world through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Fixed here, where Unity reads the step from Time.fixedDeltaTime, whose default is also
		/// 0.02 seconds.
		/// </summary>
		public const float FixedStep = 0.02f;

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Component> _components = new List<Component>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static List<Component> _made;
		static float _fixedTime;
		static int _frame;

		/// <summary>Set by Application.Quit: the host's loop ends.</summary>
		public static bool QuitRequested;

		internal static IEnumerable<Component> Live() { return _components.Where(c => !c.destroyed).ToList(); }

		internal static void Add(GameObject go) { _objects.Add(go); }

		internal static T AddComponent<T>(GameObject go, T c) where T : Component
		{
			c.gameObject = go;
			go.components.Add(c);
			if (go.asset) return c;
			_components.Add(c);
			if (_made != null) _made.Add(c);
			else if (c is Behaviour && go.activeInHierarchy) Wake(c);
			return c;
		}

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		/// <summary>Builds the scene registered under name, then wakes what it made.</summary>
		public static void LoadScene(string name)
		{
			Application.loadedLevelName = name;
			Build(_scenes[name]);
		}

		static void Build(Action build)
		{
			var outer = _made;
			var made = _made = new List<Component>();
			try { build(); }
			finally { _made = outer; }
			foreach (var c in made)
			{
				if (outer != null) outer.Add(c);
				else if (!c.destroyed && !c.gameObject.asset && c.gameObject.activeInHierarchy) Wake(c);
			}
		}

		/// <summary>Makes a built hierarchy an asset (a prefab): out of the scene, no messages.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			foreach (var t in Tree(root.transform))
			{
				t.gameObject.asset = true;
				_objects.Remove(t.gameObject);
				foreach (var c in t.gameObject.components) _components.Remove(c);
			}
			return root;
		}

		static IEnumerable<Transform> Tree(Transform t)
		{
			yield return t;
			foreach (var child in t.children.ToList())
				foreach (var d in Tree(child)) yield return d;
		}

		internal static void LoadLevel(string name)
		{
			foreach (var go in _objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToList())
				DestroyNow(go);
			LoadScene(name);
		}

		/// <summary>Destroys every object, persistent ones too, and resets time and input.</summary>
		public static void Clear()
		{
			foreach (var go in _objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			_objects.Clear();
			_components.Clear();
			_toDestroy.Clear();
			_routines.Clear();
			_fixedTime = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
			Time.time = 0;
			QuitRequested = false;
			Input.Reset();
			PlayerPrefs.Unload();
		}

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Frame(float seconds)
		{
			_frame++;
			float scaled = seconds * Time.timeScale;
			Time.deltaTime = scaled;
			foreach (var b in Active()) if (!b.started) { b.started = true; Call(b, "Start"); }

			_fixedTime += scaled;
			// Every owed fixed step runs; Unity caps the time simulated in one frame by
			// Time.maximumDeltaTime, so a long frame can run fewer steps there.
			while (_fixedTime >= FixedStep - 1e-5f)
			{
				_fixedTime -= FixedStep;
				Time.deltaTime = FixedStep;
				foreach (var body in Live().OfType<Rigidbody>())
					if (!body.isKinematic && body.gameObject.activeInHierarchy) body.transform.position += body.velocity * FixedStep;
				foreach (var b in Active()) if (b.started) Call(b, "FixedUpdate");
			}

			Time.deltaTime = scaled;
			Time.time += scaled;
			foreach (var b in Active()) if (b.started) Call(b, "Update");
			foreach (var r in _routines.ToList()) if (!r.done && r.frame < _frame && r.Ready()) Step(r);
			foreach (var b in Active()) if (b.started) Call(b, "LateUpdate");
			Input.EndFrame();
			foreach (var o in _toDestroy.ToList()) Destroy(o, true);
			_toDestroy.Clear();
		}

		static IEnumerable<MonoBehaviour> Active()
		{
			return Live().OfType<MonoBehaviour>().Where(b => b.isEnabled && b.gameObject.activeInHierarchy);
		}

		// Messages: the method is looked up on the most derived type first, public or not.
		static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (_methods.TryGetValue((type, name), out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return _methods[(type, name)] = m;
		}

		internal static object Invoke(MonoBehaviour b, string name, object value)
		{
			var m = Find(b.GetType(), name);
			if (m == null) return null;
			return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		/// <summary>Sends a message to one behaviour; an exception is logged and the frame goes on.</summary>
		internal static void Call(MonoBehaviour b, string name, object value = null)
		{
			if (b.destroyed) return;
			try { Invoke(b, name, value); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}

		static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.destroyed) return;
			var mb = b as MonoBehaviour;
			if (!b.awoken)
			{
				b.awoken = true;
				if (mb != null) Call(mb, "Awake");
				if (b is AudioSource a && a.playOnAwake) a.Play();
			}
			if (b.isEnabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				if (mb != null) Call(mb, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			var b = c as Behaviour;
			if (b == null || !b.onEnabled) return;
			b.onEnabled = false;
			if (b is MonoBehaviour mb) Call(mb, "OnDisable");
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.isEnabled == value) return;
			b.isEnabled = value;
			if (!b.awoken || b.gameObject.asset || _made != null) return;
			if (value) Wake(b);
			else Sleep(b);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.active == value) return;
			bool was = go.activeInHierarchy;
			go.active = value;
			if (go.asset || _made != null || was == go.activeInHierarchy) return;
			Visit(go.transform, value);
		}

		static void Visit(Transform t, bool active)
		{
			foreach (var c in t.gameObject.components.ToList())
			{
				if (active) Wake(c);
				else
				{
					Sleep(c);
					_routines.RemoveAll(r => r.owner == c);
				}
			}
			foreach (var child in t.children.ToList())
				if (child.gameObject.active) Visit(child, active);
		}

		internal static void Destroy(Object o, bool now)
		{
			if (o == null) return;
			if (!now) { _toDestroy.Add(o); return; }
			if (o is GameObject go) DestroyNow(go);
			else
			{
				var c = (Component)o;
				Sleep(c);
				c.destroyed = true;
				_routines.RemoveAll(r => r.owner == c);
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (var t in Tree(go.transform).ToList())
			{
				foreach (var c in t.gameObject.components)
				{
					if (t.gameObject.activeInHierarchy) Sleep(c);
					c.destroyed = true;
				}
				t.gameObject.destroyed = true;
				_routines.RemoveAll(r => r.owner.gameObject == t.gameObject);
				_objects.Remove(t.gameObject);
			}
			_components.RemoveAll(c => c.destroyed);
		}

		// Prefabs: a copy of the whole hierarchy, with references into the original pointed at the copy.
		internal static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(original.transform, null, map).gameObject;
				copy.name = original.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			});
			return copy;
		}

		static Transform CopyTree(Transform from, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(from.name) { tag = from.gameObject.tag, layer = from.gameObject.layer };
			go.active = from.gameObject.active;
			var t = go.transform;
			map[from.gameObject] = go;
			map[from] = t;
			if (parent != null) { t.parent = parent; }
			t.localPosition = from.localPosition;
			t.localRotation = from.localRotation;
			t.localScale = from.localScale;
			foreach (var c in from.gameObject.components)
				if (!(c is Transform)) map[c] = AddComponent(go, (Component)Activator.CreateInstance(c.GetType()));
			foreach (var child in from.children) CopyTree(child, t, map);
			return t;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			// Every instance field is copied, private and [NonSerialized] ones included, where
			// Unity's Instantiate copies only serialized fields.
			for (var t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (v is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (v is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type.Assembly != typeof(Engine).Assembly)
			{
				var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}

		// Coroutines: the first step runs at once; null waits a frame, WaitForSeconds scaled time,
		// WWW and AsyncOperation until done.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var r = new Routine { owner = owner, routine = routine, name = name };
			if (routine == null) return null;
			_routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var r in _routines.Where(r => r.owner == owner && r.name == name).ToList()) End(r);
		}

		static void End(Routine r)
		{
			r.done = true;
			_routines.Remove(r);
		}

		static void Step(Routine r)
		{
			r.frame = _frame;
			try
			{
				if (!r.routine.MoveNext()) { End(r); return; }
				r.wait = r.routine.Current;
				if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
			}
			catch (Exception e)
			{
				Debug.Log(e);
				End(r);
			}
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string name;
			public object wait;
			public float until;
			public int frame;
			public bool done;

			public bool Ready()
			{
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is WWW www) return www.isDone;
				// An AsyncOperation, a Coroutine or any other yielded value besides WaitForSeconds
				// and WWW resumes on the next frame here, where Unity waits for the operation or
				// coroutine to finish.
				return true;
			}
		}
	}

	public class Coroutine { }
}
