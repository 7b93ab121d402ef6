// Stand-in for UnityEngine (Unity engine): renderers, lights and particle systems, stored values only.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        [System.NonSerialized]
        private bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                m_Instanced = false;
            }
        }

        // Reading gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_Instanced = true;
                }
                return m_Material;
            }
            set => sharedMaterial = value;
        }

        // A unit box at the object, scaled like it (there is no mesh).
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform rootBone { get; set; }
    }

    public sealed class Light : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
    }
}
