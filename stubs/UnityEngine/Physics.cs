// Plain stand-in for the Unity engine: colliders, rigidbodies, joints and the physics queries.
// Nothing is simulated: forces change velocities, and the host sends Collision messages itself.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum RigidbodyInterpolation {
		None, Interpolate, Extrapolate
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// A unit box through the transform.
		public virtual Bounds bounds {
			get { return WorldBounds(Vector3.zero, Vector3.one); }
		}

		protected Bounds WorldBounds(Vector3 center, Vector3 size) {
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = center + Vector3.Scale(size / 2f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) / 2f, hi - lo);
		}

		// The rigidbody of this object or of the nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t; t = t.parent) {
					if (t.rigidbody) {
						return t.rigidbody;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get { return WorldBounds(center, size); }
		}
	}

	public class MeshCollider : Collider {
		public bool convex { get; set; }
	}

	public class CharacterController : Collider {
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public Vector3 centerOfMass;

		public bool freezeRotation {
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		// A force over one physics step: dv = F * fixedDeltaTime / mass.
		public void AddForce(Vector3 force) {
			if (!isKinematic) {
				// The velocity changes as soon as this is called, and the constraints are not
				// checked. Unity gathers forces and applies them to the velocity during the next
				// physics step.
				velocity += force * Time.fixedDeltaTime / mass;
			}
		}

		public void AddRelativeForce(Vector3 force) {
			AddForce(transform.TransformDirection(force));
		}

		public void AddRelativeTorque(Vector3 torque) {
			if (!isKinematic) {
				// Torque is divided by mass here. Unity divides it by the body's inertia tensor,
				// so the same torque turns bodies of different shapes differently there.
				angularVelocity += transform.TransformDirection(torque) * Time.fixedDeltaTime / mass;
			}
		}

		// Pushes away from the explosion, falling off to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 away = transform.position - from;
			float falloff = explosionRadius > 0f ? 1f - Vector3.Distance(transform.position, explosionPosition) / explosionRadius : 1f;
			if (falloff > 0f) {
				AddForce(away.normalized * explosionForce * falloff);
			}
		}

		public bool IsSleeping() {
			return velocity == Vector3.zero && angularVelocity == Vector3.zero;
		}

		/// <summary>
		/// The empty body does nothing. IsSleeping here only checks for exactly zero velocities,
		/// while Unity puts a body to sleep once its energy stays below a threshold and clears that
		/// state when WakeUp is called.
		/// </summary>
		public void WakeUp() {
		}
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
		public Vector3 anchor;
	}

	public class FixedJoint : Joint {
	}

	public class HingeJoint : Joint {
	}

	public class SpringJoint : Joint {
		public float spring { get; set; }
		public float damper { get; set; }
		public float maxDistance { get; set; }
	}

	public struct ContactPoint {
		public Collider thisCollider;
		public Collider otherCollider;
	}

	// Made by the host and sent with SendMessage("OnCollisionEnter", collision).
	public class Collision {
		public Vector3 relativeVelocity;
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];

		public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public static class Physics {
		static List<Collider> Colliders(int layerMask) {
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0) {
					foreach (Collider c in go.GetComponents<Collider>()) {
						if (c.enabled) {
							found.Add(c);
						}
					}
				}
			}
			return found;
		}

		// The nearest enabled collider whose world bounds the ray enters within maxDistance (one that
		// holds the origin is not hit).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				if (b.Contains(ray.origin)) {
					continue;
				}
				float near = 0f, far = maxDistance;
				for (int i = 0; i < 3; i++) {
					float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
					float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
					float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
					float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
					float t0 = (lo - o) / d, t1 = (hi - o) / d;
					if (d == 0f) {
						t0 = o < lo || o > hi ? float.PositiveInfinity : float.NegativeInfinity;
						t1 = float.PositiveInfinity;
					}
					near = Math.Max(near, Math.Min(t0, t1));
					far = Math.Min(far, Math.Max(t0, t1));
				}
				if (near <= far && (!any || near < hitInfo.distance)) {
					any = true;
					hitInfo.collider = c;
					hitInfo.distance = near;
					hitInfo.point = ray.GetPoint(near);
				}
			}
			return any;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Enabled colliders whose world bounds reach into the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(-1)) {
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
				if (Vector3.Distance(closest, position) <= radius) {
					found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
