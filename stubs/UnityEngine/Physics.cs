// Stand-in for Unity's engine (UnityEngine): Collider, BoxCollider, Collider2D, CircleCollider2D and Physics2D point queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool OverlapPoint(Vector2 point) => false;
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		// World centre is the transform's position; the radius scales by the larger of |lossy scale| x and y.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 scale = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			Vector2 d = point - (Vector2)transform.position;
			return d.x * d.x + d.y * d.y <= r * r;
		}
	}

	public static class Physics2D
	{
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
		{
			List<Collider2D> hits = Hits(point, layerMask);
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++)
				results[i] = hits[i];
			return n;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) => Hits(point, layerMask).ToArray();

		// Live, enabled 2D colliders in the scene whose object's layer is in the mask.
		static List<Collider2D> Hits(Vector2 point, int layerMask)
		{
			var hits = new List<Collider2D>();
			foreach (Behaviour b in Engine.behaviours)
				if (b is Collider2D c && c.isActiveAndEnabled && c.gameObject.InScene && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
					hits.Add(c);
			return hits;
		}
	}
}
