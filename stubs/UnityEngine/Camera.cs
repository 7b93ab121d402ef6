// Stand-in for UnityEngine (Unity engine): Camera (main camera lookup).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public OpaqueSortMode opaqueSortMode { get; set; }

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
    }
}
