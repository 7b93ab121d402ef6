// Stand-in for UnityEngine.Audio (Unity engine): mixer group, known by its name only.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
