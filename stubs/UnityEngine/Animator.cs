// Stand-in for UnityEngine (Unity engine): Animator as a store of parameters and of the state last played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        // Stand-in only: a clip with a name and a length in seconds, as a test hands it to a controller.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class RuntimeAnimatorController : Object
    {
        private readonly AnimationClip[] m_Clips;

        // Stand-in only: a controller holding the given clips.
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            m_Clips = clips ?? new AnimationClip[0];
        }

        public AnimationClip[] animationClips => (AnimationClip[])m_Clips.Clone();
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name, int fullPathHash, float normalizedTime, float length)
        {
            m_Name = name;
            this.fullPathHash = fullPathHash;
            shortNameHash = name == null ? fullPathHash : Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1));
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float length { get; }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        [System.NonSerialized]
        private int m_StateHash;
        [System.NonSerialized]
        private float m_StateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;

        // FNV-1a over the UTF-16 text; the name is remembered so a state played by hash keeps its name.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                int result = (int)hash;
                lock (Names)
                {
                    Names[result] = name;
                }
                return result;
            }
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_StateHash = stateNameHash;
            m_StateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime * StateLength() / Mathf.Max(speed, 1e-6f));
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTime);

        public void SetTrigger(string name) => m_Parameters[StringToHash(name)] = true;
        public bool GetBool(int id) => m_Parameters.TryGetValue(id, out object v) && v is bool b && b;
        public float GetFloat(int id) => m_Parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public int GetInteger(int id) => m_Parameters.TryGetValue(id, out object v) && v is int i ? i : 0;

        public void Rebind()
        {
            m_Parameters.Clear();
            m_StateHash = 0;
            m_StateStart = Time.time;
        }

        private string StateName()
        {
            lock (Names)
            {
                return Names.TryGetValue(m_StateHash, out string name) ? name : null;
            }
        }

        // The length of the controller's clip named like the state (its last path part), else 1 second.
        private float StateLength()
        {
            string name = StateName();
            if (name != null && runtimeAnimatorController != null)
            {
                string shortName = name.Substring(name.LastIndexOf('.') + 1);
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip != null && clip.name == shortName && clip.length > 0f)
                    {
                        return clip.length;
                    }
                }
            }
            return 1f;
        }
    }
}
