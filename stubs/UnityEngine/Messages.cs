// Stand-in for UnityEngine (Unity engine): messages called by name by reflection (Awake, Update ... on every component; SendMessage on MonoBehaviours).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
        static readonly HashSet<MethodInfo> lifecycle = new HashSet<MethodInfo>();

        public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy;

        public static Messages Of(Component c)
        {
            return c.messages ??= For(c.GetType());
        }

        public static Messages For(Type t)
        {
            if (!byType.TryGetValue(t, out Messages m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake", 0),
                    OnEnable = Find(t, "OnEnable", 0),
                    OnDisable = Find(t, "OnDisable", 0),
                    Start = Find(t, "Start", 0),
                    Update = Find(t, "Update", 0),
                    LateUpdate = Find(t, "LateUpdate", 0),
                    OnDestroy = Find(t, "OnDestroy", 0),
                };
                byType[t] = m;
                foreach (MethodInfo mi in new[] { m.Awake, m.OnEnable, m.OnDisable, m.Start, m.Update, m.LateUpdate, m.OnDestroy })
                {
                    if (mi != null)
                    {
                        lifecycle.Add(mi);
                    }
                }
            }
            return m;
        }

        static MethodInfo[] All(Type type, string name)
        {
            if (!byName.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[(type, name)] = found;
            }
            return found;
        }

        // Most derived method with that name and parameter count.
        public static MethodInfo Find(Type type, string name, int parameters)
        {
            return Array.Find(All(type, name), m => m.GetParameters().Length == parameters);
        }

        // Method for SendMessage: with an argument the one-parameter method that accepts it, else the parameterless one.
        static MethodInfo Receiver(Type type, string name, object value)
        {
            MethodInfo[] all = All(type, name);
            if (value != null)
            {
                MethodInfo one = Array.Find(all, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                if (one != null)
                {
                    return one;
                }
            }
            return Array.Find(all, m => m.GetParameters().Length == 0) ?? Array.Find(all, m => m.GetParameters().Length == 1 && value == null);
        }

        public static object Call(Object target, MethodInfo m, object arg)
        {
            object[] args = null;
            ParameterInfo[] ps = arg == null && lifecycle.Contains(m) ? null : m.GetParameters();
            if (ps != null && ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        // Calls a message; a method returning IEnumerator on a MonoBehaviour runs as a coroutine.
        public static void Run(Object target, MethodInfo m, object arg = null)
        {
            if (m == null)
            {
                return;
            }
            // Any message returning an IEnumerator, Awake included, becomes a coroutine here,
            // while Unity allows this for Start but not for Awake.
            if (Call(target, m, arg) is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed)
            {
                mb.StartCoroutine(routine);
            }
        }

        public static void Send(List<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MethodInfo m = c.destroyed || !(c is MonoBehaviour) ? null : Receiver(c.GetType(), name, value);
                    if (m != null)
                    {
                        received = true;
                        Run(c, m, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }
    }
}
