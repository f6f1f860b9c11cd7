// Stand-in for the Unity engine (not rebuilt): Collider2D and BoxCollider2D, plain axis-aligned boxes scaled (and, for
// their bounds, turned) by the transform.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		bool m_IsTrigger;
		Vector2 m_Offset;

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

		/// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

		/// <summary>Enabled, on an active scene object: only these take part in the physics.</summary>
		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		/// <summary>The world box: the local box scaled, its centre placed by the transform, widened to cover a turn. Empty
		/// (zero size at the origin) for a collider that takes no part in the physics, as the engine's.</summary>
		public Bounds bounds
		{
			get
			{
				if (!Live) return new Bounds();
				var t = transform;
				var s = t.lossyScale;
				float ex = Mathf.Abs(LocalSize.x * s.x) * 0.5f, ey = Mathf.Abs(LocalSize.y * s.y) * 0.5f;
				Vector3 r = t.rotation * Vector3.right, u = t.rotation * Vector3.up;
				var c = t.TransformPoint(m_Offset);
				var size = new Vector3(Mathf.Abs(r.x) * ex + Mathf.Abs(u.x) * ey, Mathf.Abs(r.y) * ex + Mathf.Abs(u.y) * ey, 0f) * 2f;
				return new Bounds(new Vector3(c.x, c.y, t.position.z), size);
			}
		}

		/// <summary>False for a collider that takes no part in the physics (disabled or inactive).</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!Live) return false;
			var b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		/// <summary>Sweeps this box along direction; fills results nearest first (this collider and others on the same body
		/// left out, triggers included, those it starts in at distance 0) and returns how many it filled.</summary>
		public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
		{
			if (!Live) return 0;
			var b = bounds;
			var body = attachedRigidbody;
			var hits = Physics2D.Sweep(b.center, b.extents, direction, distance, -1,
				c => c != this && (body == null || c.attachedRigidbody != body));
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override Vector2 LocalSize { get { return m_Size; } }
	}
}
