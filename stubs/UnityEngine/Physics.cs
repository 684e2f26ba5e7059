// Stand-in for Unity (not Unity's code): colliders, ray casts, the camera and the nav-mesh agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
		internal virtual float Distance(Vector3 p) { return float.MaxValue; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override float Distance(Vector3 p) { return Mathf.Max(0, Vector3.Distance(p, WorldCenter) - WorldRadius); }
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			distance = 0;
			// A ray whose origin is inside or on the sphere hits at distance 0 here, while Unity's
			// Physics.Raycast does not report colliders that the ray starts inside.
			if (c <= 0) return true;
			float disc = b * b - c;
			if (disc < 0 || b > 0) return false;
			distance = -b - Mathf.Sqrt(disc);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		Vector3 Half { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2; } }
		Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center)); }
		internal override float Distance(Vector3 p)
		{
			Vector3 l = ToLocal(p), h = Half;
			return new Vector3(Math.Max(Math.Abs(l.x) - h.x, 0), Math.Max(Math.Abs(l.y) - h.y, 0), Math.Max(Math.Abs(l.z) - h.z, 0)).magnitude;
		}
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 o = ToLocal(ray.origin), d = Quaternion.Inverse(transform.rotation) * ray.direction, h = Half;
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return false;
			// As with spheres, an origin inside the box gives a hit at distance 0, which Unity's
			// Physics.Raycast would not report.
			distance = Math.Max(near, 0);
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	[Serializable]
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static IEnumerable<Collider> Colliders(int mask)
		{
			return Engine.AllComponents<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (var c in Colliders(layerMask))
				if (c.Raycast(ray, out float d) && d <= maxDistance && d < hit.distance) hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c => c.Distance(position) <= radius).ToArray();
		}
	}

	// Orthographic only. A new camera looks straight down (-Y): screen x is world x, screen y is world z.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		internal override void Added() { transform.rotation = Quaternion.Euler(90, 0, 0); }
		public static Camera main { get { return Engine.AllComponents<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		float Scale { get { return Screen.height / (2 * orthographicSize); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(Screen.width / 2f + l.x * Scale, Screen.height / 2f + l.y * Scale, l.z);
		}
		Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return transform.position + transform.rotation * new Vector3((s.x - Screen.width / 2f) / Scale, (s.y - Screen.height / 2f) / Scale, s.z);
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward); }
	}

	// Moves its object straight toward destination at speed, in the fixed step; no nav mesh.
	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120, acceleration = 8, stoppingDistance, radius = 0.5f;
		public int avoidancePriority = 50;
		bool isStopped;
		Vector3 dest;
		bool hasPath;
		public Vector3 destination { get { return dest; } set { dest = value; hasPath = true; isStopped = false; } }
		public void ResetPath() { hasPath = false; }
		public void Stop() { isStopped = true; }
		internal void Step(float dt)
		{
			if (!enabled || isStopped || !hasPath) return;
			transform.position = Vector3.MoveTowards(transform.position, dest, speed * dt);
		}
	}
}
