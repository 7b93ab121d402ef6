using UnityEngine;

public class CharacterMoveAndLook : Singleton<CharacterMoveAndLook>
{
    public float Speed = 1f;
    public float ShakeAmplitude;

    public void LookAt(Vector3 position, bool a, bool b) { }
    public void StartShake() { }
    public void StopShake() { }
}
