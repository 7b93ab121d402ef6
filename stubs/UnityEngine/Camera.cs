// Stand-in for UnityEngine (Unity engine): Camera (main camera lookup and screen/world projections from the field of view).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? aspectOverride;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public OpaqueSortMode opaqueSortMode { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public float aspect
        {
            get => aspectOverride ?? (float)pixelWidth / pixelHeight;
            set => aspectOverride = value;
        }

        // The first enabled camera tagged MainCamera on an active GameObject.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Cameras())
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        static readonly List<Camera> cameras = new List<Camera>();

        public Camera()
        {
            cameras.Add(this);
        }

        static List<Camera> Cameras()
        {
            cameras.RemoveAll(c => c.destroyed);
            return cameras.FindAll(c => c.enabled && c.go != null && c.go.activeInHierarchy);
        }

        float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform t = transform;
            float x = (position.x - 0.5f) * 2f, y = (position.y - 0.5f) * 2f;
            if (orthographic)
            {
                Vector3 origin = t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize);
                return new Ray(origin, t.forward);
            }
            Vector3 local = new Vector3(x * TanHalfFov * aspect, y * TanHalfFov, 1f);
            return new Ray(t.position, t.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            if (orthographic)
            {
                return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
            }
            float z = local.z != 0f ? local.z : 1e-6f;
            return new Vector3(local.x / (z * TanHalfFov * aspect) * 0.5f + 0.5f, local.y / (z * TanHalfFov) * 0.5f + 0.5f, local.z);
        }
    }
}
