/*
 * Sits on the main camera and plays the sounds other objects ask for by clip name through the
 * camera's AudioSource (PlaySound message).
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraSounds : MonoBehaviour
{
    public List<AudioClip> Sounds = new List<AudioClip>();

    void PlaySound(string name)
    {
        AudioClip clip = Sounds.Find(s => s.name == name);
        if (clip == null) return;
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }
}
