// Stand-in for the Unity engine: the built-in components and assets the scripts use. Physics is plain:
// no solver; forces change velocities, rays are tested against collider boxes, and what a wheel solver
// would report is set by the scene or a test. Audio, camera, animator and art keep what they are given.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, maxAngularVelocity = 7, angularDrag = 0.05f;
		public bool isKinematic;

		/// <summary>
		/// Velocity changes at once here, while Unity applies added forces in its next physics
		/// step; this ForceMode also lacks Unity's VelocityChange.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic) velocity += Change(force, mode);
		}

		/// <summary>
		/// Torque is divided by mass here rather than by an inertia tensor as in Unity, and
		/// maxAngularVelocity is never enforced.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic) angularVelocity += Change(transform.TransformDirection(torque), mode);
		}

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return v * (Engine.FixedStep / mass);
				case ForceMode.Acceleration: return v * Engine.FixedStep;
				default: return v / mass;
			}
		}
	}

	/// <summary>A box collider: center and size in the object's local space.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center, size;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			// The default mask here is every layer, where Unity's default leaves out the Ignore
			// Raycast layer.
			return Raycast(origin, direction, out hit, maxDistance, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.size.sqrMagnitude == 0 || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 o = c.transform.InverseTransformPoint(origin) - c.center;
				Vector3 d = c.transform.InverseTransformPoint(origin + dir) - c.center - o;
				float near = 0, far = maxDistance;
				bool inside = true, miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
					float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float half = (axis == 0 ? c.size.x : axis == 1 ? c.size.y : c.size.z) / 2;
					if (Math.Abs(oa) > half) inside = false;
					if (Math.Abs(da) < 1e-9f) { miss = Math.Abs(oa) > half; continue; }
					float t1 = (-half - oa) / da, t2 = (half - oa) / da;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (inside || miss || near >= hit.distance) continue;
				hit = new RaycastHit { point = origin + dir * near, distance = near };
			}
			return hit.distance != float.MaxValue;
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius = 0.5f, suspensionDistance = 0.1f;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		// What a wheel solver would report: set by the scene or a test.
		public bool isGrounded = true;
		public float rpm, sidewaysSlip;

		public bool GetGroundHit(out WheelHit hit)
		{
			// Only sidewaysSlip is filled, where Unity also reports point, normal, force and
			// forward slip.
			hit = new WheelHit { sidewaysSlip = isGrounded ? sidewaysSlip : 0 };
			return isGrounded;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool loop, playOnAwake;

		/// <summary>
		/// These only log a line; unlike Unity, no sound plays.
		/// </summary>
		public void Play() { Debug.Log(name + ": audio plays " + (clip ? clip.name : "nothing")); }
		public void Stop() { Debug.Log(name + ": audio stops"); }
		public void Pause() { Debug.Log(name + ": audio pauses"); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public int cullingMask = -1;

		public static Camera main
		{
			get { return Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformDirection(p - transform.position);
			float f = 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((v.x * f / aspect / v.z + 1) / 2 * Screen.width, (v.y * f / v.z + 1) / 2 * Screen.height, v.z);
		}
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(int id) { Debug.Log(name + ": animator trigger " + id); }
		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (char ch in name) h = h * 31 + ch;
			return h;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationCurve { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] bytes;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Sprite : Object { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleSystem : Component { }
}
