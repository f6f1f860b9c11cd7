// Stand-in for the Unity engine (not rebuilt): Rigidbody2D and ConstantForce2D, moved by PhysicsWorld once a frame
// (velocity with drag, MovePosition; no gravity, no rotation).
using System;
using System.Linq;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		float m_Mass = 1f;
		float m_Drag;
		bool m_IsKinematic;
		[NonSerialized] Vector2 m_Velocity;
		[NonSerialized] internal Vector2? movePosition;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		/// <summary>Moves the body at once (a teleport), keeping the object's z.</summary>
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>The body goes there in the next physics step; a dynamic body is still stopped by solid colliders.</summary>
		public void MovePosition(Vector2 position) { movePosition = position; }

		/// <summary>From the body's position to the area-weighted centre of its colliders (zero with none); in world units,
		/// the body's own rotation and scale left out.</summary>
		public Vector2 centerOfMass
		{
			get
			{
				var own = GetComponentsInChildren<Collider2D>().Where(c => c.enabled && c.attachedRigidbody == this);
				float area = 0f; Vector2 sum = Vector2.zero;
				foreach (var c in own)
				{
					var b = c.bounds;
					float a = Mathf.Max(b.size.x * b.size.y, 1e-6f);
					area += a; sum += (Vector2)b.center * a;
				}
				return area > 0f ? sum / area - position : Vector2.zero;
			}
		}
	}

	/// <summary>Adds its force to the Rigidbody2D on the same object every physics step.</summary>
	public sealed class ConstantForce2D : Behaviour
	{
		Vector2 m_Force;

		public Vector2 force { get { return m_Force; } set { m_Force = value; } }
	}
}
