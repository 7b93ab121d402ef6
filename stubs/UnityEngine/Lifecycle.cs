// Stand-in for UnityEngine (Unity engine): activation, enabling and destruction of objects and components.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // Awake (once) and OnEnable for a component whose GameObject is active.
        public static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Run(c, Messages.Of(c).Awake);
            }
            if (!c.destroyed && c.IsEnabled && !c.enabledCalled && c.go.activeInHierarchy)
            {
                Enable(c);
            }
        }

        public static void Enable(Component c)
        {
            c.enabledCalled = true;
            Messages.Run(c, Messages.Of(c).OnEnable);
        }

        public static void Disable(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Messages.Run(c, Messages.Of(c).OnDisable);
            }
        }

        public static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        public static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                if (child.go.active && !child.go.destroyed && go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Disable(c);
                    (c as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                if (child.go.active && !child.go.destroyed)
                {
                    Deactivate(child.go);
                }
            }
        }

        public static void DestroyNow(Object o)
        {
            if (!Object.Alive(o))
            {
                return;
            }
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    MarkDestroyed(go);
                    go.tf.parentT?.children.Remove(go.tf);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    Disable(c);
                    Finish(c);
                    c.go.components.Remove(c);
                    break;
                case ScriptableObject so:
                    Messages m = Messages.For(so.GetType());
                    Messages.Run(so, m.OnDisable);
                    Messages.Run(so, m.OnDestroy);
                    so.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Finish(c);
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                MarkDestroyed(child.go);
            }
            go.destroyed = true;
            Engine.objectsDirty = true;
        }

        static void Finish(Component c)
        {
            if (c.awoken)
            {
                Messages.Run(c, Messages.Of(c).OnDestroy);
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                Engine.CancelInvokes(i => i.owner == (object)mb);
            }
            c.destroyed = true;
        }
    }
}
