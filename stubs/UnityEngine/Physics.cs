// Stand-in for UnityEngine's 2D physics (boxes and triggers), Input and Camera (headless engine, not Unity's code).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		internal abstract Vector2 Half { get; }
		internal Vector2 Center { get { return transform.position; } }
		internal bool Live { get { return !destroyed && go.scene != null && isActiveAndEnabled; } }
		internal bool Holds(Vector2 p) { Vector2 d = p - Center; return System.Math.Abs(d.x) <= Half.x && System.Math.Abs(d.y) <= Half.y; }
	}

	// A box of size around the object's position; rotation and scale are ignored.
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2 Half { get { return size / 2f; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		// The first collider (hierarchy order) whose box holds the ray's origin x,y.
		public static RaycastHit2D GetRayIntersection(Ray ray)
		{
			foreach (GameObject g in HeadlessPlayer.AllObjects())
				foreach (Collider2D c in g.components.OfType<Collider2D>())
					if (c.Live && c.Holds(ray.origin))
						return new RaycastHit2D { collider = c };
			return new RaycastHit2D();
		}
	}

	public static partial class HeadlessPlayer
	{
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

		// Once two boxes start to overlap and one is a trigger, OnTriggerEnter2D(other) runs on both objects' scripts.
		static void StepTriggers()
		{
			List<Collider2D> live = colliders.Where(c => c.Live).ToList();
			HashSet<(int, int)> now = new HashSet<(int, int)>();
			List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (a.go == b.go || (!a.isTrigger && !b.isTrigger)) continue;
					Vector2 d = a.Center - b.Center;
					if (System.Math.Abs(d.x) >= a.Half.x + b.Half.x || System.Math.Abs(d.y) >= a.Half.y + b.Half.y) continue;
					now.Add((a.id, b.id));
					if (!touching.Contains((a.id, b.id))) entered.Add((a, b));
				}
			touching.Clear();
			touching.UnionWith(now);
			foreach ((Collider2D a, Collider2D b) in entered)
			{
				SendTrigger(a, b);
				SendTrigger(b, a);
			}
		}

		static void SendTrigger(Collider2D to, Collider2D other)
		{
			foreach (MonoBehaviour m in to.go.components.OfType<MonoBehaviour>().ToList())
				if (m.awoken && !m.destroyed) Call(m, "OnTriggerEnter2D", other);
		}
	}

	public enum KeyCode { Escape = 27, Alpha1 = 49, Alpha2 = 50 }

	// The pointer and keys the host sets (HeadlessPlayer.MousePosition, PressKey).
	public static class Input
	{
		public static Vector3 mousePosition { get { return HeadlessPlayer.MousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return HeadlessPlayer.keysNow.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return HeadlessPlayer.keysNow.Contains(key); }
	}

	// Screen points are world points.
	public sealed class Camera : Behaviour
	{
		// The first active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject g = HeadlessPlayer.AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.tag == "MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
}
