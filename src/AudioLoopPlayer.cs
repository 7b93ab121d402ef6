using UnityEngine;

public class AudioLoopPlayer : MonoBehaviour
{
    public void Play() { }
    public void Stop() { }
}
