// Stand-in for part of UnityEngine (Unity is not available here): colliders as axis-aligned boxes that rays can hit.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Every collider here, MeshCollider included, is an axis-aligned box from position and
		/// scale that ignores rotation; Unity collides with the real, rotated shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Abs(transform.lossyScale)); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!enabled || !gameObject.activeInHierarchy || !bounds.IntersectRay(ray, out d) || d < 0 || d > maxDistance)
				return false;
			hitInfo.point = ray.GetPoint(d);
			hitInfo.distance = d;
			hitInfo.normal = Normal(bounds, hitInfo.point);
			hitInfo.collider = this;
			return true;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 q = p - b.center, e = b.extents;
			float dx = Mathf.Abs(Mathf.Abs(q.x) - e.x), dy = Mathf.Abs(Mathf.Abs(q.y) - e.y), dz = Mathf.Abs(Mathf.Abs(q.z) - e.z);
			if (dx <= dy && dx <= dz) return new Vector3(Mathf.Sign(q.x), 0, 0);
			if (dy <= dz) return new Vector3(0, Mathf.Sign(q.y), 0);
			return new Vector3(0, 0, Mathf.Sign(q.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s)));
			}
		}
	}

	public class MeshCollider : Collider { }
}
