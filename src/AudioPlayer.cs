using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public void Init() { }
    public void PlayRandomRage() { }
    public void PlayRandomDeath() { }
    public void PlayRandomShot() { }
    public void PlayRandomIdle() { }
}
