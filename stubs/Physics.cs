// Stand-in for Unity's physics (PhysX): rigid bodies moved by gravity and forces, box and sphere colliders
// as axis-aligned world boxes, trigger and collision messages, push-out with friction, and the queries
// CheckSphere and Raycast. Plain: no joints act and no torque turns a body; joints only hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1f;
		public float angularDrag = 0.05f;
		[NonSerialized] internal Vector3 velocityChange;

		// Applied at the next physics step, as in Unity.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if(mode == ForceMode.Force)
				force *= Time.fixedDeltaTime / mass;
			else if(mode == ForceMode.Acceleration)
				force *= Time.fixedDeltaTime;
			else if(mode == ForceMode.Impulse)
				force /= mass;
			velocityChange += force;
		}

		// Accepted: this stand-in turns no body by torque.
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) {}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;

		// The world box of the collider's shape, axis-aligned.
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = -min;
				for(int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
					min = Vector3.Min(min, corner);
					max = Vector3.Max(max, corner);
				}
				Bounds box = new Bounds();
				box.SetMinMax(min, max);
				return box;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct SoftJointLimit
	{
		public float limit;
		public float bounciness;
	}

	public class ConfigurableJoint : Component
	{
		public SoftJointLimit linearLimit;
	}

	public class CharacterJoint : Component
	{
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}

	public static class Physics
	{
		const float Skin = 1e-4f;
		const float MaxMove = 0.25f;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			// Each collider counts as its axis-aligned world box, so a sphere or a turned box is
			// touched near its corners too, unlike Unity, which tests the collider's true shape.
			foreach(Collider c in ActiveColliders())
			{
				if((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds box = c.bounds;
				Vector3 closest = Vector3.Max(box.min, Vector3.Min(box.max, position));
				if((closest - position).sqrMagnitude <= radius * radius)
					return true;
			}
			return false;
		}

		// The nearest box the ray enters within maxDistance, with the normal of the face it enters by.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			// Boxes stand in for shapes here as in CheckSphere, and no layer is skipped, whereas
			// Unity's overload without a mask leaves out the Ignore Raycast layer.
			foreach(Collider c in ActiveColliders())
			{
				Bounds box = c.bounds;
				float enter = float.MinValue, exit = float.MaxValue;
				int axis = -1;
				for(int i = 0; i < 3; i++)
				{
					if(Mathf.Abs(ray.direction[i]) < 1e-8f)
					{
						if(ray.origin[i] < box.min[i] || ray.origin[i] > box.max[i])
							exit = -1f;
						continue;
					}
					float a = (box.min[i] - ray.origin[i]) / ray.direction[i];
					float b = (box.max[i] - ray.origin[i]) / ray.direction[i];
					if(Mathf.Min(a, b) > enter)
					{
						enter = Mathf.Min(a, b);
						axis = i;
					}
					exit = Mathf.Min(exit, Mathf.Max(a, b));
				}
				if(axis < 0 || enter < 0f || enter > exit || enter > maxDistance || (found && enter >= hitInfo.distance))
					continue;
				found = true;
				Vector3 normal = Vector3.zero;
				normal[axis] = -Mathf.Sign(ray.direction[axis]);
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, normal = normal, distance = enter, collider = c };
			}
			return found;
		}

		// The body a transform moves with: its own or the nearest above it.
		static Rigidbody Body(Transform t)
		{
			for(; t != null; t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if(body != null)
					return body;
			}
			return null;
		}

		static List<Collider> ActiveColliders()
		{
			List<Collider> found = new List<Collider>();
			foreach(GameObject go in Engine.objects)
			{
				if(!go.activeInHierarchy)
					continue;
				foreach(Component c in go.components)
				{
					if(c is Collider)
						found.Add((Collider)c);
				}
			}
			return found;
		}

		// One step: each free body (active, not kinematic, no body above it) gets gravity and its forces,
		// then moves in short stretches, vertical first, each followed by the push-out from what it overlaps.
		internal static void Simulate(float deltaTime)
		{
			List<Collider> colliders = ActiveColliders();
			HashSet<(Collider, Collider)> touchingNow = new HashSet<(Collider, Collider)>();
			foreach(GameObject go in Engine.objects.ToArray())
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				// A body with a Rigidbody above it is skipped and only rides along with that
				// parent, whereas Unity simulates a nested Rigidbody on its own.
				if(body == null || body.isKinematic || !go.activeInHierarchy || (go.transform.parent != null && Body(go.transform.parent) != null))
					continue;
				body.velocity += gravity * deltaTime + body.velocityChange;
				body.velocityChange = Vector3.zero;
				List<Collider> own = colliders.FindAll(o => Body(o.transform) == body);
				List<Collider> others = new List<Collider>();
				List<Bounds> boxes = new List<Bounds>();
				Bounds reach = Reach(own, body.velocity * deltaTime);
				foreach(Collider o in colliders)
				{
					Bounds box = o.bounds;
					if(own.Count > 0 && Body(o.transform) != body && Overlap(reach, box, out Vector3 unused))
					{
						others.Add(o);
						boxes.Add(box);
					}
				}
				int steps = Mathf.Max(1, (int)Math.Ceiling(body.velocity.magnitude * deltaTime / MaxMove));
				for(int s = 0; s < steps; s++)
				{
					Vector3 move = body.velocity * (deltaTime / steps);
					body.transform.position += new Vector3(0f, move.y, 0f);
					Resolve(body, own, others, boxes, touchingNow);
					body.transform.position += new Vector3(move.x, 0f, move.z);
					Resolve(body, own, others, boxes, touchingNow);
				}
			}
			touching = touchingNow;
		}

		static Bounds Reach(List<Collider> own, Vector3 move)
		{
			Bounds reach = own.Count > 0 ? own[0].bounds : new Bounds();
			foreach(Collider c in own)
			{
				Bounds box = c.bounds;
				reach.SetMinMax(Vector3.Min(reach.min, Vector3.Min(box.min, box.min + move)), Vector3.Max(reach.max, Vector3.Max(box.max, box.max + move)));
			}
			reach.extents += Vector3.one * 0.1f;
			return reach;
		}

		static bool Overlap(Bounds a, Bounds b, out Vector3 overlap)
		{
			overlap = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
			return overlap.x > Skin && overlap.y > Skin && overlap.z > Skin;
		}

		// Triggers send OnTriggerEnter when the overlap starts; solids push the body out along the
		// least-overlap axis, take its velocity into the surface and 0.6 of that off its sliding speed,
		// and send OnCollisionEnter when the touch starts and OnCollisionStay while it lasts.
		static void Resolve(Rigidbody body, List<Collider> own, List<Collider> others, List<Bounds> boxes, HashSet<(Collider, Collider)> touchingNow)
		{
			foreach(Collider c in own)
			{
				for(int i = 0; i < others.Count; i++)
				{
					Collider o = others[i];
					Bounds a = c.bounds, b = boxes[i];
					if(ignored.Contains((c, o)) || !Overlap(a, b, out Vector3 overlap))
						continue;
					(Collider, Collider) pair = (c, o);
					bool started = !touching.Contains(pair);
					bool first = touchingNow.Add(pair);
					if(c.isTrigger || o.isTrigger)
					{
						if(first && started)
							Engine.Send(body.gameObject, "OnTriggerEnter", o);
						continue;
					}
					int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
					Vector3 normal = Vector3.zero;
					normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
					Rigidbody otherBody = Body(o.transform);
					Collision collision = new Collision();
					collision.relativeVelocity = (otherBody == null ? Vector3.zero : otherBody.velocity) - body.velocity;
					collision.contacts = new[] { new ContactPoint { point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f, normal = normal, otherCollider = o } };
					body.transform.position += normal * overlap[axis];
					float into = Vector3.Dot(body.velocity, normal);
					if(into < 0f)
					{
						Vector3 slide = body.velocity - normal * into;
						float speed = slide.magnitude;
						body.velocity = speed > 0f ? slide * (Mathf.Max(0f, speed + 0.6f * into) / speed) : slide;
					}
					// Only the moving body's object is told; Unity also tells the other object,
					// and sends OnTriggerStay, OnTriggerExit and OnCollisionExit, which this stub
					// never sends.
					if(first)
						Engine.Send(body.gameObject, started ? "OnCollisionEnter" : "OnCollisionStay", collision);
				}
			}
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}
	}
}
