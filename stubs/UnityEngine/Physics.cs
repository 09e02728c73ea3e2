// Stand-in for Unity 4's physics (not Unity): rigidbodies, box and wheel colliders, contacts and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime); }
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
	// torques and loses part of its sideways speed to tyre grip each step.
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

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody body in Host.Objects.Select(g => g.rigidbody).Where(b => b != null).ToList())
			{
				List<WheelCollider> wheels = Tree(body.gameObject).Select(g => g.GetComponent<WheelCollider>()).Where(w => w != null).ToList();
				if (wheels.Count > 0)
				{
					Vector3 v = body.velocity;
					float radius = wheels.Average(w => w.radius), grip = wheels.Average(w => w.sidewaysFriction.stiffness);
					float driven = v.z + wheels.Sum(w => w.motorTorque) / (radius * body.mass) * dt;
					float braked = driven - Math.Sign(driven) * wheels.Sum(w => w.brakeTorque) / (radius * body.mass) * dt;
					v.z = Math.Sign(braked) == Math.Sign(driven) ? braked : 0;
					v.x -= v.x * Mathf.Min(1, grip * dt);
					body.velocity = v;
					foreach (WheelCollider w in wheels) w.rpm = v.z * 60 / (2 * Mathf.PI * w.radius);
				}
				body.position = body.position + body.velocity * dt;
			}

			List<BoxCollider> boxes = Boxes().ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					Rigidbody ra = Body(a), rb = Body(b);
					if (ra == rb || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (overlaps.Contains((a, b))) continue;
					Touched(a, ra, b, rb);
					Touched(b, rb, a, ra);
				}
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		static void Touched(Collider self, Rigidbody body, Collider other, Rigidbody otherBody)
		{
			var collision = new Collision {
				collider = other, rigidbody = otherBody,
				relativeVelocity = (body != null ? body.velocity : Vector3.zero) - (otherBody != null ? otherBody.velocity : Vector3.zero),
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
			float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
			foreach (BoxCollider box in Boxes())
			{
				Vector3 min = box.bounds.min, max = box.bounds.max;
				float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				float near = float.MinValue, far = float.MaxValue;
				for (int k = 0; k < 3; k++)
				{
					if (dir[k] == 0)
					{
						if (o[k] < lo[k] || o[k] > hi[k]) far = float.MinValue;
						continue;
					}
					float t1 = (lo[k] - o[k]) / dir[k], t2 = (hi[k] - o[k]) / dir[k];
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
