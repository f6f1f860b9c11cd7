// Stand-in for the Unity engine (not rebuilt): 2D physics on plain axis-aligned boxes: the step that moves bodies and
// sends the trigger and collision messages, the queries (rays, casts, overlaps) and RaycastHit2D/Collision2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }

		/// <summary>The hit body's transform, else the collider's.</summary>
		public Transform transform { get { return m_Collider == null ? null : PhysicsWorld.Owner(m_Collider); } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public class Collision2D
	{
		internal Collider2D m_Collider;

		/// <summary>The other collider.</summary>
		public Collider2D collider { get { return m_Collider; } }

		/// <summary>The other side's body transform, else its collider's.</summary>
		public Transform transform { get { return PhysicsWorld.Owner(m_Collider); } }
	}

	public static class Physics2D
	{
		/// <summary>Every layer except Ignore Raycast (2).</summary>
		internal const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Nearest hit; a ray that starts inside a collider hits it at distance 0; a zero direction tests the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(origin, Vector2.zero, direction, distance, layerMask, null).ToArray();
		}

		/// <summary>The circle sweeps as its square; colliders at the start count only if they touch the circle itself.</summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(origin, new Vector2(radius, radius), direction, distance, layerMask, null)
				.FirstOrDefault(h => h.m_Distance > 0f || Gap(origin, h.m_Collider.bounds) <= radius);
		}

		/// <summary>Nearest first.</summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return PhysicsWorld.Live().Where(c => InMask(c, layerMask)).Select(c => (c, d: Gap(point, c.bounds)))
				.Where(x => x.d <= radius).OrderBy(x => x.d).Select(x => x.c).ToArray();
		}

		/// <summary>Colliders touching the box with these two corners, nearest its centre first.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			var area = new Bounds((pointA + pointB) * 0.5f, new Vector3(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y), 0f));
			return PhysicsWorld.Live().Where(c => InMask(c, layerMask) && Gap(area.center, c.bounds, area.extents) <= 0f)
				.OrderBy(c => Gap(area.center, c.bounds)).ToArray();
		}

		/// <summary>The pair gets no trigger or collision messages and does not block each other until allowed again.</summary>
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) PhysicsWorld.ignored.Add(PhysicsWorld.Key(collider1, collider2));
			else PhysicsWorld.ignored.Remove(PhysicsWorld.Key(collider1, collider2));
		}

		static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

		/// <summary>Distance from a point to a box (grown by margin), 0 inside.</summary>
		static float Gap(Vector2 p, Bounds b, Vector2 margin = default(Vector2))
		{
			float dx = Mathf.Max(0f, Mathf.Abs(p.x - b.center.x) - b.extents.x - margin.x);
			float dy = Mathf.Max(0f, Mathf.Abs(p.y - b.center.y) - b.extents.y - margin.y);
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>Moves a box with these half-extents (zero for a ray) from center along direction; the hits within
		/// distance, nearest first, with the point on the hit box nearest the centre at contact.</summary>
		internal static List<RaycastHit2D> Sweep(Vector2 center, Vector2 extents, Vector2 direction, float distance, int layerMask, Func<Collider2D, bool> accept)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in PhysicsWorld.Live())
			{
				if (!InMask(c, layerMask) || (accept != null && !accept(c))) continue;
				var b = c.bounds;
				float lo = 0f, hi = distance;
				if (!Slab(center.x, dir.x, b.min.x - extents.x, b.max.x + extents.x, ref lo, ref hi)) continue;
				if (!Slab(center.y, dir.y, b.min.y - extents.y, b.max.y + extents.y, ref lo, ref hi)) continue;
				var at = center + dir * lo;
				var point = new Vector2(Mathf.Clamp(at.x, b.min.x, b.max.x), Mathf.Clamp(at.y, b.min.y, b.max.y));
				hits.Add(new RaycastHit2D { m_Collider = c, m_Distance = lo, m_Point = point });
			}
			return hits.OrderBy(h => h.m_Distance).ToList();
		}

		/// <summary>Narrows [lo, hi] to where the line o + d*t lies between min and max on one axis.</summary>
		static bool Slab(float o, float d, float min, float max, ref float lo, ref float hi)
		{
			if (d == 0f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			lo = Mathf.Max(lo, Mathf.Min(t1, t2));
			hi = Mathf.Min(hi, Mathf.Max(t1, t2));
			return lo <= hi;
		}
	}

	/// <summary>The physics step the frame loop runs after FixedUpdate, and what it remembers between steps.</summary>
	internal static class PhysicsWorld
	{
		/// <summary>A collider as the step sees it: its body and world box.</summary>
		sealed class Entry
		{
			public Collider2D c; public Rigidbody2D body; public Vector2 min, max;
			public Entry(Collider2D c, Rigidbody2D body) { this.c = c; this.body = body; var b = c.bounds; min = b.min; max = b.max; }
		}

		/// <summary>How far apart two solid boxes may be and still touch (so a body stopped against a wall stays in contact).</summary>
		const float Skin = 1e-3f;

		internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static List<(Collider2D a, Collider2D b, bool trigger)> touching = new List<(Collider2D, Collider2D, bool)>();

		internal static IEnumerable<Collider2D> Live() { return EngineCore.Components<Collider2D>().Where(c => c.Live); }
		internal static (int, int) Key(Collider2D a, Collider2D b) { return a.id < b.id ? (a.id, b.id) : (b.id, a.id); }

		internal static Transform Owner(Collider2D c)
		{
			var body = c.attachedRigidbody;
			return body != null ? body.transform : c.transform;
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		/// <summary>Kinematic bodies move first, then dynamic ones, each axis stopped at solid colliders without a dynamic
		/// body; then every touching pair gets its Enter/Stay message and every pair that parted its Exit.</summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			var live = Live().ToArray();
			var bodyOf = live.ToDictionary(c => c, c => c.attachedRigidbody);
			var bodies = EngineCore.Components<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => !b.isKinematic).ToArray();
			Entry[] blockers = null;
			foreach (var body in bodies)
			{
				if (!body.isKinematic)
				{
					foreach (var f in body.GetComponents<ConstantForce2D>()) if (f.enabled) body.velocity += f.force / body.mass * dt;
					body.velocity *= 1f / (1f + dt * body.drag);
				}
				var delta = body.movePosition.HasValue ? body.movePosition.Value - body.position : body.velocity * dt;
				body.movePosition = null;
				if (body.isKinematic) { body.position += delta; continue; }
				if (blockers == null) blockers = live.Where(c => !c.isTrigger && (bodyOf[c] == null || bodyOf[c].isKinematic)).Select(c => new Entry(c, bodyOf[c])).ToArray();
				var own = live.Where(c => !c.isTrigger && bodyOf[c] == body).ToArray();
				float dx = Clip(own, blockers, delta.x, true);
				if (dx != delta.x) body.velocity = new Vector2(0f, body.velocity.y);
				body.position += new Vector2(dx, 0f);
				float dy = Clip(own, blockers, delta.y, false);
				if (dy != delta.y) body.velocity = new Vector2(body.velocity.x, 0f);
				body.position += new Vector2(0f, dy);
			}
			Contacts(live.Select(c => new Entry(c, bodyOf[c])).ToArray());
		}

		/// <summary>Shortens a move along one axis so that none of the body's boxes goes into a blocker ahead of it.</summary>
		static float Clip(Collider2D[] own, Entry[] blockers, float d, bool xAxis)
		{
			if (d == 0f) return d;
			foreach (var a in own.Select(c => new Entry(c, null)))
			{
				foreach (var b in blockers)
				{
					if (ignored.Contains(Key(a.c, b.c))) continue;
					float aMin = xAxis ? a.min.x : a.min.y, aMax = xAxis ? a.max.x : a.max.y;
					float bMin = xAxis ? b.min.x : b.min.y, bMax = xAxis ? b.max.x : b.max.y;
					float aLo = xAxis ? a.min.y : a.min.x, aHi = xAxis ? a.max.y : a.max.x;
					float bLo = xAxis ? b.min.y : b.min.x, bHi = xAxis ? b.max.y : b.max.x;
					if (aLo >= bHi - Skin || aHi <= bLo + Skin) continue;
					if (d > 0f && bMin >= aMax - Skin) d = Mathf.Min(d, Mathf.Max(0f, bMin - aMax));
					else if (d < 0f && bMax <= aMin + Skin) d = Mathf.Max(d, Mathf.Min(0f, bMax - aMin));
				}
			}
			return d;
		}

		/// <summary>Trigger pairs: one side a trigger, one side with a body. Solid pairs: one side a dynamic body.</summary>
		static void Contacts(Entry[] all)
		{
			var now = new List<(Collider2D, Collider2D, bool)>();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Entry a = all[i], b = all[j];
					if ((a.body == null && b.body == null) || a.body == b.body) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && (a.body == null || a.body.isKinematic) && (b.body == null || b.body.isKinematic)) continue;
					if (ignored.Contains(Key(a.c, b.c))) continue;
					float m = trigger ? 0f : Skin;
					if (a.min.x >= b.max.x + m || a.max.x <= b.min.x - m || a.min.y >= b.max.y + m || a.max.y <= b.min.y - m) continue;
					now.Add(a.c.id < b.c.id ? (a.c, b.c, trigger) : (b.c, a.c, trigger));
				}
			}
			var before = new HashSet<(Collider2D, Collider2D, bool)>(touching);
			var after = new HashSet<(Collider2D, Collider2D, bool)>(now);
			var previous = touching;
			touching = now;
			foreach (var p in now) Send(p, before.Contains(p) ? "Stay" : "Enter");
			foreach (var p in previous) if (!after.Contains(p)) Send(p, "Exit");
		}

		static void Send((Collider2D a, Collider2D b, bool trigger) pair, string phase)
		{
			Send(pair.a, pair.b, pair.trigger, phase);
			Send(pair.b, pair.a, pair.trigger, phase);
		}

		/// <summary>To every MonoBehaviour (enabled or not) on the collider's object and on its body's object.</summary>
		static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy) return;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			object arg = trigger ? (object)other : new Collision2D { m_Collider = other };
			var receivers = self.gameObject.GetComponents<MonoBehaviour>().ToList();
			var body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) receivers.AddRange(body.gameObject.GetComponents<MonoBehaviour>());
			foreach (var mb in receivers) if (!mb.destroyed) EngineCore.Call(mb, message, arg);
		}
	}
}
