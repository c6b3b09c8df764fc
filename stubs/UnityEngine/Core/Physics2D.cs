// Stand-in for Unity's 2D physics (engine not available here): circle and box colliders placed by their transforms, trigger enter/stay/exit
// once a frame between overlapping colliders (one a trigger, one with a simulated Rigidbody2D), and a raycast that hits at its origin point.
// The 3D Rigidbody, SphereCollider and BoxCollider are plain data (no 3D physics).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		/// <summary>False takes the body and its colliders out of the physics.</summary>
		public bool simulated = true;
	}

	public class Rigidbody : Component { }

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;
	}

	/// <summary>A collider's shape in the world: a box (half size H, turned by Cos/Sin) or a circle (radius R).</summary>
	internal struct Shape
	{
		public Vector2 C, H;
		public float R, Cos, Sin;
		public bool Box;
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		/// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		public Bounds bounds
		{
			get
			{
				var s = World();
				float cos = Mathf.Abs(s.Cos), sin = Mathf.Abs(s.Sin);
				var ex = new Vector3(cos * s.H.x + sin * s.H.y + s.R, sin * s.H.x + cos * s.H.y + s.R, 0f);
				return new Bounds(new Vector3(s.C.x, s.C.y, transform.position.z), ex * 2f);
			}
		}

		internal abstract Shape World();

		internal bool Simulated
		{
			get
			{
				if (_Destroyed || !enabled || !gameObject.Live) return false;
				var body = attachedRigidbody;
				return body == null || body.simulated;
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape World()
		{
			var s = transform.lossyScale;
			return new Shape { C = transform.TransformPoint(offset), R = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)), Cos = 1f };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape World()
		{
			Vector2 s = transform.lossyScale;
			var a = transform.eulerAngles.z * Mathf.Deg2Rad;
			return new Shape { Box = true, C = transform.TransformPoint(offset), H = new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2f, Cos = Mathf.Cos(a), Sin = Mathf.Sin(a) };
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		internal static readonly Dictionary<long, (Collider2D A, Collider2D B)> Contacts = new Dictionary<long, (Collider2D, Collider2D)>();

		/// <summary>The collider under the origin point (the nearest to the camera); the direction is not followed.
		/// Like Unity's default mask it skips the "Ignore Raycast" layer (2).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			Collider2D best = null;
			foreach (var c in Host.Colliders)
				if (c.gameObject.layer != 2 && c.Simulated && Near(c.World(), origin, 0f)
					&& (best == null || c.transform.position.z < best.transform.position.z)) best = c;
			return new RaycastHit2D { collider = best, point = origin };
		}

		/// <summary>One physics step: trigger exit for pairs that parted, enter for new ones, stay for the others.</summary>
		internal static void Step()
		{
			var live = Host.Colliders.Where(c => c.Simulated).Select(c => (C: c, S: c.World(), Body: c.attachedRigidbody)).ToList();
			var now = new Dictionary<long, (Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					var (a, b) = (live[i], live[j]);
					if (!(a.C.isTrigger || b.C.isTrigger) || ReferenceEquals(a.Body, b.Body) || !Overlap(a.S, b.S)) continue;
					if (a.C.GetInstanceID() > b.C.GetInstanceID()) (a, b) = (b, a);
					now[((long)a.C.GetInstanceID() << 32) | (uint)b.C.GetInstanceID()] = (a.C, b.C);
				}
			var before = new Dictionary<long, (Collider2D A, Collider2D B)>(Contacts);
			Contacts.Clear();
			foreach (var pair in now) Contacts.Add(pair.Key, pair.Value);
			foreach (var pair in before) if (!now.ContainsKey(pair.Key)) Tell(pair.Value, "OnTriggerExit2D");
			foreach (var pair in now) Tell(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
		}

		static void Tell((Collider2D A, Collider2D B) pair, string message)
		{
			Deliver(pair.A, pair.B, message);
			Deliver(pair.B, pair.A, message);
		}

		/// <summary>To every MonoBehaviour on the collider's object and, if elsewhere, on its rigidbody's object.</summary>
		static void Deliver(Collider2D self, Collider2D other, string message)
		{
			if (self._Destroyed) return;
			var body = self.attachedRigidbody;
			var targets = body == null || body.gameObject == self.gameObject ? new[] { self.gameObject } : new[] { self.gameObject, body.gameObject };
			foreach (var go in targets)
				if (go.Live)
					foreach (var c in go._Components.ToArray())
						if (c is MonoBehaviour m && !m._Destroyed) Host.Send(m, message, other);
		}

		static Vector2 Local(Shape s, Vector2 p)
		{
			var d = p - s.C;
			return new Vector2(d.x * s.Cos + d.y * s.Sin, -d.x * s.Sin + d.y * s.Cos);
		}

		/// <summary>Whether a circle of radius r at p touches the shape.</summary>
		static bool Near(Shape s, Vector2 p, float r)
		{
			var l = Local(s, p);
			var q = new Vector2(Mathf.Clamp(l.x, -s.H.x, s.H.x), Mathf.Clamp(l.y, -s.H.y, s.H.y));
			return (l - q).sqrMagnitude <= (r + s.R) * (r + s.R);
		}

		static float Extent(Shape s, Vector2 u) => s.H.x * Mathf.Abs(s.Cos * u.x + s.Sin * u.y) + s.H.y * Mathf.Abs(-s.Sin * u.x + s.Cos * u.y);

		static bool Overlap(Shape a, Shape b)
		{
			if (!a.Box) return Near(b, a.C, a.R);
			if (!b.Box) return Near(a, b.C, b.R);
			var d = b.C - a.C;
			foreach (var u in new[] { new Vector2(a.Cos, a.Sin), new Vector2(-a.Sin, a.Cos), new Vector2(b.Cos, b.Sin), new Vector2(-b.Sin, b.Cos) })
				if (Mathf.Abs(Vector2.Dot(d, u)) > Extent(a, u) + Extent(b, u)) return false;
			return true;
		}
	}
}
