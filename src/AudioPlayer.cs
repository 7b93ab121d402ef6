/*
 * A zombie's voice: plays a random clip of the asked kind (rage, death, being shot, idle) through
 * the character's AudioSource.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public AudioClip[] Rage = new AudioClip[0];
    public AudioClip[] Death = new AudioClip[0];
    public AudioClip[] Shot = new AudioClip[0];
    public AudioClip[] Idle = new AudioClip[0];

    AudioSource source;

    public void Init()
    {
        source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
    }

    public void PlayRandomRage() { PlayRandom(Rage); }
    public void PlayRandomDeath() { PlayRandom(Death); }
    public void PlayRandomShot() { PlayRandom(Shot); }
    public void PlayRandomIdle() { PlayRandom(Idle); }

    void PlayRandom(AudioClip[] clips)
    {
        if (source == null || clips.Length == 0) return;
        source.clip = clips[Utils.RandomRange(0, clips.Length - 1)];
        source.Play();
    }
}
