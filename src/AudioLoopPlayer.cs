/*
 * Plays the clip of the AudioSource beside it in a loop until stopped (sirens, alarms, engines the
 * level script turns on and off).
 */
using UnityEngine;

public class AudioLoopPlayer : MonoBehaviour
{
    public void Play()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.loop = true;
        source.Play();
    }

    public void Stop()
    {
        GetComponent<AudioSource>().Stop();
    }
}
