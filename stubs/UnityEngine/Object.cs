// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Written from how the game's scripts call it; the frame loop is in Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object b ? this == b : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Only GameObjects can be copied here: a component passed in fails the cast, whereas Unity
		/// clones the component's GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Instantiate((GameObject)original); }
		public static void Destroy(Object o) { Engine.Destroy(o, false); }
		public static void DestroyImmediate(Object o) { Engine.Destroy(o, true); }
		public static void DontDestroyOnLoad(Object o)
		{
			var go = o as GameObject ?? ((Component)o).gameObject;
			// Marks the root of the object's hierarchy, so passing a child keeps its whole tree,
			// whereas Unity applies this only to root objects.
			go.transform.root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.Live().OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			Engine.Add(this);
			transform = Engine.AddComponent(this, new Transform());
		}

		public T AddComponent<T>() where T : Component, new() { return Engine.AddComponent(this, new T()); }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(c => !c.destroyed); }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(c, methodName, value);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag string is accepted here, whereas Unity throws for a tag that is not defined
			// in the project.
			return Engine.Live().OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, awoken, onEnabled, started;
		public bool enabled { get { return isEnabled; } set { Engine.SetEnabled(this, value); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Invoke(this, methodName, value), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			// Keeps the world position and rotation but not the world scale, unlike Unity, which
			// keeps the world scale too.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 q = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point)
		{
			Vector3 dir = point - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}
}
