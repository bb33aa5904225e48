// Stand-in for the Unity engine: a ray cast from the UI camera against box colliders. UI space is
// the 720x1280 screen with its origin in the middle; a collider is hit where its box, placed at its
// object's position, holds the point. There is no other physics.
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			var hit = StandIn.SceneObjects(false).Reverse()
				.Select(g => g.GetComponent<BoxCollider>())
				.FirstOrDefault(b => b != null && b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0 && Contains(b, ray.origin));
			if (hit == null) return false;
			hitInfo.collider = hit;
			return true;
		}

		static bool Contains(BoxCollider b, Vector3 p)
		{
			var c = b.transform.position + b.center;
			return b.size.x > 0 && b.size.y > 0 && System.Math.Abs(p.x - c.x) <= b.size.x / 2 && System.Math.Abs(p.y - c.y) <= b.size.y / 2;
		}
	}

	public static partial class StandIn { }
}
