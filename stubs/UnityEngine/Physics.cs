// Stand-in for the Unity engine's physics: axis-aligned boxes (rotation ignored), raycasts, rigidbodies,
// one step a frame with push-out, collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse, VelocityChange }

	public class Collider : Component
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 world = Vector3.Scale(size, s);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(world.x), Math.Abs(world.y), Math.Abs(world.z)));
			}
		}

		internal static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
			{
				if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i]) return false;
			}
			return true;
		}
	}

	public class BoxCollider : Collider { }

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class LayerMask
	{
		/// <summary>
		/// Only "Ignore Raycast" is known here, giving 2, and every other name gives -1. In Unity,
		/// "Default" gives 0 and any layer set up in the project gives its index.
		/// </summary>
		public static int NameToLayer(string name) => name == "Ignore Raycast" ? 2 : -1;
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic, freezeRotation;
		public Vector3 velocity;
		internal Vector3 m_VelocityChange;
		internal Vector3? m_MoveTo;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void MovePosition(Vector3 position) => m_MoveTo = position;
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Mass is not modelled in this stub. Force is scaled only by the frame time, and
			// Impulse acts exactly like VelocityChange, whereas Unity divides both Force and
			// Impulse by the body's mass.
			m_VelocityChange += mode == ForceMode.Force ? force * Time.deltaTime : force;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, float.PositiveInfinity);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance);

		// The nearest non-trigger box on the ray, skipping boxes that hold the origin and the Ignore Raycast layer.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (Collider c in Engine.Current.Components<Collider>())
			{
				if (c.isTrigger || c.gameObject.layer == 2) continue;
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool inside = true, miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (origin[i] <= b.min[i] || origin[i] >= b.max[i]) inside = false;
					if (Math.Abs(d[i]) < 1e-7f)
					{
						miss = origin[i] < b.min[i] || origin[i] > b.max[i];
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (miss || inside || axis < 0 || near > far || near < 0 || near > maxDistance || near >= hit.distance) continue;
				var normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1 : 1;
				hit = new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = c };
			}
			return hit.collider != null;
		}

		internal static void Step(Engine e)
		{
			List<Collider> colliders = e.Components<Collider>();
			foreach (Rigidbody rb in e.Components<Rigidbody>())
			{
				if (rb.m_MoveTo.HasValue) rb.position = rb.m_MoveTo.Value;
				else if (!rb.isKinematic)
				{
					rb.velocity += rb.m_VelocityChange + (rb.useGravity ? new Vector3(0, -9.81f, 0) * Time.deltaTime : Vector3.zero);
					rb.position += rb.velocity * Time.deltaTime;
				}
				rb.m_MoveTo = null;
				rb.m_VelocityChange = Vector3.zero;
				Collider own = rb.collider;
				if (rb.isKinematic || own == null || own.isTrigger) continue;
				foreach (Collider other in colliders)
				{
					if (other.isTrigger || other.gameObject == rb.gameObject) continue;
					Bounds a = own.bounds, b = other.bounds;
					if (!Collider.Overlap(a, b)) continue;
					int axis = 0;
					float push = float.PositiveInfinity;
					for (int i = 0; i < 3; i++)
					{
						float depth = a.center[i] < b.center[i] ? b.min[i] - a.max[i] : b.max[i] - a.min[i];
						if (Math.Abs(depth) < Math.Abs(push)) { push = depth; axis = i; }
					}
					var move = Vector3.zero;
					move[axis] = push;
					rb.position += move;
					Vector3 v = rb.velocity;
					v[axis] = 0;
					rb.velocity = v;
					rb.gameObject.SendMessage("OnCollisionStay", new Collision { collider = other });
					other.gameObject.SendMessage("OnCollisionStay", new Collision { collider = own });
				}
			}

			var touching = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in colliders.Where(c => c.isTrigger && c))
			{
				foreach (Collider other in colliders)
				{
					if (other == trigger || other.gameObject == trigger.gameObject || !other) continue;
					if (trigger.rigidbody == null && other.rigidbody == null) continue;
					if (!Collider.Overlap(trigger.bounds, other.bounds)) continue;
					touching.Add((trigger, other));
					string message = e.m_Touching.Contains((trigger, other)) ? "OnTriggerStay" : "OnTriggerEnter";
					trigger.gameObject.SendMessage(message, other);
					other.gameObject.SendMessage(message, trigger);
				}
			}
			foreach (var (trigger, other) in e.m_Touching.Where(p => !touching.Contains(p) && p.Item1 && p.Item2))
			{
				trigger.gameObject.SendMessage("OnTriggerExit", other);
				other.gameObject.SendMessage("OnTriggerExit", trigger);
			}
			e.m_Touching = touching;
		}
	}
}
