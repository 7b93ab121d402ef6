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
        internal bool done;
        internal int waitFrame;
        internal float waitUntil = -1f;
        internal Coroutine waitFor, parent, nested;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due
        {
            get
            {
                if (done || waitFor != null || Time.frameCount < waitFrame)
                {
                    return false;
                }
                if (waitUntil >= 0f && Time.time < waitUntil)
                {
                    return false;
                }
                return true;
            }
        }

        internal void Resume()
        {
            waitFor = null;
            waitUntil = -1f;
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
                    case Coroutine c:
                        if (c.done)
                        {
                            continue;
                        }
                        c.parent = this;
                        waitFor = c;
                        return;
                    case IEnumerator e:
                        nested = new Coroutine(owner, e);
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
                    // Any other yielded value waits only until the next frame here, while Unity
                    // holds on some of them, such as an AsyncOperation, until they finish.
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

    // As in Unity, a coroutine waits on a custom yield instruction while keepWaiting holds (it is
    // run as a nested enumerator, one MoveNext a frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    // Waits in unscaled (real) time, so a time scale of 0 does not hold it.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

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
