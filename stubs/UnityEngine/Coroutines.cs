// Stand-in for UnityEngine (Unity engine): coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;
        internal bool done;
        internal int waitFrame;
        internal int endOfFrame = -1;
        internal float waitUntil = -1f;
        internal Coroutine waitFor, parent, nested;
        internal CustomYieldInstruction custom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.routine = routine;
            this.method = method;
        }

        internal bool Due
        {
            get
            {
                if (done || waitFor != null || endOfFrame >= 0 || Time.frameCount < waitFrame)
                {
                    return false;
                }
                if (waitUntil >= 0f && Time.time < waitUntil)
                {
                    return false;
                }
                if (custom != null)
                {
                    try
                    {
                        return !custom.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, owner);
                        Stop();
                        return false;
                    }
                }
                return true;
            }
        }

        internal void Resume()
        {
            waitFor = null;
            custom = null;
            waitUntil = -1f;
            endOfFrame = -1;
            while (!done)
            {
                if (!Object.Alive(owner) || !owner.go.activeInHierarchy)
                {
                    Stop();
                    return;
                }
                object current;
                try
                {
                    if (!routine.MoveNext())
                    {
                        Finish();
                        return;
                    }
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Finish();
                    return;
                }
                waitFrame = Time.frameCount + 1;
                switch (current)
                {
                    case WaitForSeconds w:
                        waitUntil = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        endOfFrame = Engine.phase != Engine.Phase.Idle && Engine.phase < Engine.Phase.EndOfFrame ? Time.frameCount : Time.frameCount + 1;
                        return;
                    case Coroutine c:
                        if (c.done)
                        {
                            continue;
                        }
                        c.parent = this;
                        waitFor = c;
                        return;
                    case CustomYieldInstruction y:
                        if (!y.keepWaiting)
                        {
                            continue;
                        }
                        custom = y;
                        return;
                    case IEnumerator e:
                        nested = new Coroutine(owner, e, null);
                        owner.coroutines.Add(nested);
                        Engine.coroutines.Add(nested);
                        nested.Resume();
                        if (nested.done)
                        {
                            continue;
                        }
                        nested.parent = this;
                        waitFor = nested;
                        return;
                    default:
                        return;
                }
            }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
            if (parent != null && parent.waitFor == this && !parent.done)
            {
                parent.Resume();
            }
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
            nested?.Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                {
                    until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < until)
                {
                    return true;
                }
                until = -1f;
                return false;
            }
        }
    }
}
