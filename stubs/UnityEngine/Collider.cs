// Stand-in for UnityEngine (Unity engine): colliders as world-space boxes for ray queries, PhysicMaterial.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Unlike Unity, which gives an empty box when the collider is disabled or its object is
        /// inactive, this property still returns the full box.
        /// </summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds() => WorldBox(Vector3.zero, Vector3.one);

        // Axis-aligned world box around a local box (center, size) moved, scaled and turned by the transform.
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, half.z);
            Vector3 extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(transform.position + rotation * Vector3.Scale(center, scale), extents * 2f);
        }

        internal static Vector3 CapsuleSize(float radius, float height, int direction)
        {
            Vector3 size = Vector3.one * (radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            return size;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds WorldBounds() => WorldBox(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        /// <summary>
        /// A turned capsule gets the world bounds of its enclosing box here, which are wider than
        /// Unity's bounds of the rounded shape.
        /// </summary>
        internal override Bounds WorldBounds() => WorldBox(center, CapsuleSize(radius, height, direction));
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Bounds WorldBounds() => WorldBox(center, CapsuleSize(radius, height, 1));
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }
}
