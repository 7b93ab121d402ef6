// Stand-in for UnityEngine (Unity engine): Animator, which takes parameters and states and reports the clips it was given.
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

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;

        // FNV-1a over the UTF-16 text.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTime);

        public void SetTrigger(string name)
        {
        }

        public void Rebind()
        {
        }
    }
}
