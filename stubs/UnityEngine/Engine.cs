// Stand-in for UnityEngine (Unity engine): the frame loop. Engine is stand-in-only; hosts and tests drive it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Idle, Start, Update, Coroutines, LateUpdate, Destroy }

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        internal static Phase phase;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool objectsDirty;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly List<WeakReference<Object>> assets = new List<WeakReference<Object>>();
        static int assetsAtLastSweep;

        // Runs one frame: time, input, Start, Update, coroutines and invokes, LateUpdate, destroys.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            phase = Phase.Start;
            int n = components.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = components[i];
                if (!c.started && c.enabledCalled && !c.destroyed)
                {
                    c.started = true;
                    Messages.Run(c, Messages.Of(c).Start);
                }
            }
            // No FixedUpdate or physics step runs before Update here, unlike Unity's frame, which
            // runs fixed steps ahead of Update.
            phase = Phase.Update;
            CallAll(false);
            phase = Phase.Coroutines;
            n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                if (coroutines[i].Due)
                {
                    coroutines[i].Resume();
                }
            }
            RunInvokes();
            phase = Phase.LateUpdate;
            CallAll(true);
            phase = Phase.Destroy;
            for (int pass = 0; pass < 10; pass++)
            {
                List<(Object obj, float due)> due = pendingDestroys.FindAll(p => p.due <= Time.time);
                if (due.Count == 0)
                {
                    break;
                }
                pendingDestroys.RemoveAll(p => p.due <= Time.time);
                foreach ((Object obj, float _) in due)
                {
                    Lifecycle.DestroyNow(obj);
                }
            }
            SceneManager.FinishPendingLoad();
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.cancelled);
            phase = Phase.Idle;
        }

        // Steps until that much unscaled time has passed.
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int steps = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < steps; i++)
            {
                Step(dt);
            }
        }

        // Destroys every object at once (DontDestroyOnLoad ones too) and resets time, input, Resources, scene and settings.
        public static void Reset()
        {
            for (int pass = 0; pass < 5 && LiveObjects().Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.tf.parentT == null)
                    {
                        Lifecycle.DestroyNow(go);
                    }
                }
            }
            foreach (WeakReference<Object> w in assets.ToArray())
            {
                if (w.TryGetTarget(out Object o) && o is ScriptableObject)
                {
                    Lifecycle.DestroyNow(o);
                }
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            phase = Phase.Idle;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Application.Reset();
            Screen.Reset();
            QualitySettings.Reset();
        }

        static void CallAll(bool late)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = components[i];
                if (c.started && c.enabledCalled && !c.destroyed)
                {
                    Messages m = Messages.Of(c);
                    Messages.Run(c, late ? m.LateUpdate : m.Update);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                for (int k = 0; k < 100 && !inv.cancelled && inv.due <= Time.time; k++)
                {
                    if (!Object.Alive(inv.owner))
                    {
                        inv.cancelled = true;
                        break;
                    }
                    if (inv.rate > 0f)
                    {
                        inv.due += inv.rate;
                    }
                    else
                    {
                        inv.cancelled = true;
                    }
                    Messages.Call(inv.owner, inv.method, null);
                }
            }
        }

        internal static void CancelInvokes(Predicate<Invocation> match)
        {
            foreach (Invocation inv in invokes)
            {
                if (match(inv))
                {
                    inv.cancelled = true;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.Alive(obj))
            {
                pendingDestroys.Add((obj, Time.time + t));
            }
        }

        internal static void AddGameObject(GameObject go) => objects.Add(go);

        internal static List<GameObject> LiveObjects()
        {
            if (objectsDirty)
            {
                objects.RemoveAll(go => go.destroyed);
                objectsDirty = false;
            }
            return objects;
        }

        internal static void RegisterAsset(Object o)
        {
            assets.Add(new WeakReference<Object>(o));
            if (assets.Count > 2 * assetsAtLastSweep + 1024)
            {
                assets.RemoveAll(w => !w.TryGetTarget(out Object a) || a.destroyed);
                assetsAtLastSweep = assets.Count;
            }
        }

        internal static Object[] FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in LiveObjects())
                {
                    if (includeInactive || go.activeInHierarchy)
                    {
                        found.Add(go);
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(Component)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (Component c in components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.go.activeInHierarchy))
                    {
                        found.Add(c);
                        if (firstOnly)
                        {
                            return found.ToArray();
                        }
                    }
                }
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                foreach (WeakReference<Object> w in assets)
                {
                    if (w.TryGetTarget(out Object o) && !o.destroyed && type.IsInstanceOfType(o))
                    {
                        found.Add(o);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
