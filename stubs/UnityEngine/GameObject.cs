// Stand-in for UnityEngine (Unity engine): object model, GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true;
        internal bool dontDestroyOnLoad;
        internal Scene homeScene;
        string goName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            goName = name;
            homeScene = SceneManager.GetActiveScene();
            Engine.AddGameObject(this);
            tf = (Transform)AddComponentRaw(typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal override string GetName() => goName;
        internal override void SetName(string value) => goName = value;

        public Transform transform => tf;
        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tf.parentT == null || tf.parentT.go.activeInHierarchy);

        public Scene scene
        {
            get
            {
                GameObject root = tf.root.go;
                return root.dontDestroyOnLoad ? new Scene("DontDestroyOnLoad", -1) : root.homeScene;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Lifecycle.HierarchyChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(tf is RectTransform))
                {
                    ReplaceTransform();
                }
                return tf;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = AddComponentRaw(componentType);
            if (activeInHierarchy)
            {
                Lifecycle.Wake(c);
            }
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            GameObject saved = Component.constructing;
            Component.constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            finally
            {
                Component.constructing = saved;
            }
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        internal void ReplaceTransform()
        {
            Transform old = tf;
            GameObject saved = Component.constructing;
            Component.constructing = this;
            RectTransform rt = new RectTransform();
            Component.constructing = saved;
            rt.go = this;
            rt.TakeOver(old);
            components[components.IndexOf(old)] = rt;
            Engine.components.Add(rt);
            tf = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));

        public Component[] GetComponents(Type type) => Collect(type, false, true, false).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = Collect(type, includeInactive, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Collect(type, includeInactive, false, false).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            Component[] found = GetComponentsInParent(type, false);
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive) => Cast<T>(GetComponentsInParent(typeof(T), includeInactive));

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            for (Transform t = tf; t != null; t = t.parentT)
            {
                if (includeInactive || t.go.activeInHierarchy)
                {
                    list.AddRange(t.go.GetComponents(type));
                }
            }
            return list.ToArray();
        }

        List<Component> Collect(Type type, bool includeInactive, bool selfOnly, bool firstOnly)
        {
            List<Component> list = new List<Component>();
            Collect(type, includeInactive, selfOnly, firstOnly, list);
            return list;
        }

        void Collect(Type type, bool includeInactive, bool selfOnly, bool firstOnly, List<Component> list)
        {
            if (!selfOnly && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in tf.children)
            {
                child.go.Collect(type, includeInactive, false, firstOnly, list);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++)
            {
                result[i] = (T)(object)components[i];
            }
            return result;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Messages.Send(new List<GameObject> { this }, methodName, value, options);

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            AddTree(tf, targets);
            Messages.Send(targets, methodName, null, options);
        }

        static void AddTree(Transform t, List<GameObject> targets)
        {
            targets.Add(t.go);
            foreach (Transform child in t.children.ToArray())
            {
                AddTree(child, targets);
            }
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.goName != parts[0] || !go.activeInHierarchy || (rooted && go.tf.parentT != null))
                {
                    continue;
                }
                Transform found = Transform.FindPath(go.tf, parts, 1, true);
                if (found != null)
                {
                    return found.go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
