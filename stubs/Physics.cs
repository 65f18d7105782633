// Stand-in for the Unity engine (not the engine): ray casts, colliders, falling bodies and walking agents.
using System;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity { get { return new Vector3 (0, -9.81f, 0); } }

		public static bool Raycast (Ray ray, out RaycastHit hit) { return Raycast (ray, out hit, float.MaxValue, -1); }

		// Nearest hit first, against the enabled colliders of active scene objects on the mask's layers.
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit { distance = maxDistance };
			foreach (GameObject g in Engine.All ())
				foreach (Component c in g.comps)
					if (c is Collider collider && collider.enabled && c && (layerMask & 1 << g.layer) != 0) {
						float d = collider.Cast (ray);
						if (d > 0 && d <= hit.distance) {
							hit.distance = d;
							hit.collider = collider;
						}
					}
			hit.point = ray.origin + ray.direction * hit.distance;
			return hit.collider != null;
		}
	}

	// Cast gives the distance along the ray to the surface, or -1: a ray that starts inside does not hit.
	public abstract class Collider : Behaviour {
		internal abstract float Cast (Ray ray);

		internal static float Sphere (Ray ray, Vector3 center, float radius) {
			Vector3 o = ray.origin - center;
			float b = Vector3.Dot (o, ray.direction), c = o.sqrMagnitude - radius * radius, h = b * b - c;
			return c < 0 || h < 0 ? -1 : -b - (float)Math.Sqrt (h);
		}

		internal static float Nearest (float a, float b) { return a < 0 || b >= 0 && b < a ? b : a; }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override float Cast (Ray ray) { return Sphere (ray, transform.position, radius); }
	}

	// Upright, around center.
	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2;

		internal override float Cast (Ray ray) {
			float length = height - 2 * radius;
			Vector3 a = transform.position + center - Vector3.up * (length / 2), o = ray.origin - a, d = ray.direction;
			Vector3 side = o - Vector3.up * Mathf.Clamp (o.y, 0, length);
			if (side.sqrMagnitude < radius * radius)
				return -1;
			float best = Nearest (Sphere (ray, a, radius), Sphere (ray, a + Vector3.up * length, radius));
			float s = d.x * d.x + d.z * d.z, b = o.x * d.x + o.z * d.z, h = b * b - s * (o.x * o.x + o.z * o.z - radius * radius);
			if (s > 0 && h >= 0) {
				float t = (-b - (float)Math.Sqrt (h)) / s, y = o.y + t * d.y;
				if (y >= 0 && y <= length)
					best = Nearest (best, t);
			}
			return best;
		}
	}

	// Axis-aligned, around center.
	public class BoxCollider : Collider {
		public Vector3 center, size = new Vector3 (1, 1, 1);

		internal override float Cast (Ray ray) {
			Vector3 low = transform.position + center - size / 2;
			float near = 0, far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float t1 = (low[i] - ray.origin[i]) / ray.direction[i], t2 = (low[i] + size[i] - ray.origin[i]) / ray.direction[i];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	// Moves with the speed its forces give, falls, and stops on the collider it meets.
	public class Rigidbody : Behaviour {
		public bool freezeRotation;
		Vector3 velocity;
		bool resting;

		// One 0.02 s physics step of the force, on 1 kg.
		public void AddRelativeForce (Vector3 force) {
			velocity = velocity + transform.rotation * force * 0.02f;
			resting = false;
		}

		internal override void Tick () {
			if (resting)
				return;
			velocity = velocity + Physics.gravity * Time.deltaTime;
			Vector3 step = velocity * Time.deltaTime;
			RaycastHit hit;
			if (Physics.Raycast (new Ray (transform.position, step), out hit, step.magnitude, -1)) {
				transform.position = hit.point;
				resting = true;
			} else
				transform.position = transform.position + step;
		}
	}

	// Walks straight over the ground toward its destination; there is no nav mesh.
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		Vector3 destination;
		bool moving;

		public bool SetDestination (Vector3 target) {
			destination = target;
			return moving = true;
		}

		internal override void Tick () {
			Vector3 way = destination - transform.position;
			way.y = 0;
			float step = speed * Time.deltaTime;
			if (moving)
				transform.position = transform.position + (way.magnitude <= step ? way : way / way.magnitude * step);
		}
	}
}
