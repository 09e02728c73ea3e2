// Stand-in for Unity 4's physics (not Unity): rigidbodies, box and wheel colliders, contacts and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force / mass; }
	}

	public class Collider : Component
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f, motorTorque, brakeTorque, steerAngle, suspensionDistance;
		public float rpm { get; internal set; }
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public float distance;
	}

	// No gravity, rotation or bounce. A body with wheels among its children is driven along z by their
	// torques and loses part of its sideways speed to tyre grip each step; overlapping boxes stop
	// closing on each other before the bodies move.
	public static class Physics
	{
		internal static readonly HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));
		}

		static IEnumerable<BoxCollider> Boxes() { return Host.Objects.Select(g => g.GetComponent<BoxCollider>()).Where(c => c != null); }

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
			return null;
		}

		static IEnumerable<(BoxCollider, Rigidbody, BoxCollider, Rigidbody)> Contacts()
		{
			var boxes = Boxes().Select(box => (box, body: Body(box))).ToList();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var (a, ra) = boxes[i];
					var (b, rb) = boxes[j];
					if (ra != rb && a.bounds.Intersects(b.bounds)) yield return (a, ra, b, rb);
				}
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			List<Rigidbody> bodies = Host.Objects.Select(g => g.rigidbody).Where(b => b != null).ToList();
			foreach (Rigidbody body in bodies)
			{
				List<WheelCollider> wheels = Tree(body.gameObject).Select(g => g.GetComponent<WheelCollider>()).Where(w => w != null).ToList();
				if (wheels.Count == 0) continue;
				Vector3 v = body.velocity;
				float radius = wheels.Average(w => w.radius), grip = wheels.Average(w => w.sidewaysFriction.stiffness);
				float driven = v.z + wheels.Sum(w => w.motorTorque) / (radius * body.mass) * dt;
				float braked = driven - Math.Sign(driven) * wheels.Sum(w => w.brakeTorque) / (radius * body.mass) * dt;
				v.z = Math.Sign(braked) == Math.Sign(driven) ? braked : 0;
				v.x -= v.x * Mathf.Min(1, grip * dt);
				body.velocity = v;
				// Each wheel's rpm is that of rolling at the body's z speed, so no wheel slips or
				// spins apart from the body, as Unity's wheel simulation allows.
				foreach (WheelCollider w in wheels) w.rpm = v.z * 60 / (2 * Mathf.PI * w.radius);
			}
			Dictionary<Rigidbody, Vector3> before = bodies.ToDictionary(b => b, b => b.velocity);
			foreach (var (a, ra, b, rb) in Contacts().ToList()) StopClosing(a.bounds, ra, b.bounds, rb);
			foreach (Rigidbody body in bodies) body.position = body.position + body.velocity * dt;

			var now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (var (a, ra, b, rb) in Contacts())
			{
				now.Add((a, b));
				// Only OnCollisionEnter is sent, when a pair starts to overlap; Unity also sends
				// OnCollisionStay and OnCollisionExit.
				if (overlaps.Contains((a, b))) continue;
				Touched(a, ra, b, rb, before);
				Touched(b, rb, a, ra, before);
			}
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		// On the axis the boxes overlap least, bodies closing on each other both take their
		// mass-weighted velocity; a box with no Rigidbody holds still.
		static void StopClosing(Bounds p, Rigidbody ra, Bounds q, Rigidbody rb)
		{
			int k = Enumerable.Range(0, 3).OrderBy(i => Math.Min(p.max[i], q.max[i]) - Math.Max(p.min[i], q.min[i])).First();
			float va = ra != null ? ra.velocity[k] : 0, vb = rb != null ? rb.velocity[k] : 0;
			if ((va - vb) * (q.center[k] - p.center[k]) <= 0) return;
			float common = ra == null || rb == null ? 0 : (ra.mass * va + rb.mass * vb) / (ra.mass + rb.mass);
			foreach (Rigidbody body in new[] { ra, rb }.Where(r => r != null))
			{
				Vector3 v = body.velocity;
				v[k] = common;
				body.velocity = v;
			}
		}

		static void Touched(Collider self, Rigidbody body, Collider other, Rigidbody otherBody, Dictionary<Rigidbody, Vector3> before)
		{
			var collision = new Collision {
				collider = other, rigidbody = otherBody,
				relativeVelocity = (body != null ? before[body] : Vector3.zero) - (otherBody != null ? before[otherBody] : Vector3.zero),
			};
			GameObject target = body != null ? body.gameObject : self.gameObject;
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				if (target.activeInHierarchy) Host.Send(b, "OnCollisionEnter", collision);
		}

		// The nearest active box collider the ray enters within distance; one holding the origin is skipped.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction / direction.magnitude;
			foreach (BoxCollider box in Boxes())
			{
				Vector3 lo = box.bounds.min, hi = box.bounds.max;
				float near = float.MinValue, far = float.MaxValue;
				for (int k = 0; k < 3; k++)
				{
					if (d[k] == 0)
					{
						if (origin[k] < lo[k] || origin[k] > hi[k]) far = float.MinValue;
						continue;
					}
					float t1 = (lo[k] - origin[k]) / d[k], t2 = (hi[k] - origin[k]) / d[k];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near < 0 || near > far || near > distance || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { collider = box, rigidbody = Body(box), distance = near };
			}
			return hitInfo.collider != null;
		}
	}
}
