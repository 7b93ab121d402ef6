/*
 * Sits on the player root. Each frame it moves the root from the movement axes at Speed, turns it
 * from MouseX and pitches the main camera from MouseY, shaking the camera by ShakeAmplitude while
 * shaking. With the keyboard in use the movement axes come from the keyboard. LookAt turns the
 * player to a point for the level script (slowly, and back again if asked) and then moves the
 * script on.
 */
using System.Collections;
using UnityEngine;

public class CharacterMoveAndLook : Singleton<CharacterMoveAndLook>
{
    public float Speed = 1f;
    public float LookSpeed = 3f;
    public float ShakeAmplitude;

    private bool shaking;
    private float pitch;

    void Update()
    {
        if (!InputAxisWrapper.DisableKeyboardInput)
        {
            InputAxisWrapper.Horizontal = Input.GetAxis("Horizontal");
            InputAxisWrapper.Vertical = Input.GetAxis("Vertical");
        }

        if (InputAxisWrapper.EnableInput)
        {
            transform.position += (transform.forward * InputAxisWrapper.Vertical + transform.right * InputAxisWrapper.Horizontal) * Speed * Time.deltaTime;
            transform.Rotate(0, InputAxisWrapper.MouseX * LookSpeed * Time.deltaTime, 0);
            pitch = Mathf.Clamp(pitch - InputAxisWrapper.MouseY * LookSpeed * Time.deltaTime, -80f, 80f);
        }

        // A level script may reach this before the player's camera is in the scene.
        Camera view = Camera.main;
        float shake = shaking ? Random.Range(-ShakeAmplitude, ShakeAmplitude) : 0f;
        if (view != null) view.transform.localRotation = Quaternion.Euler(pitch + shake, shake, 0);
    }

    public void LookAt(Vector3 position, bool slow, bool back)
    {
        StartCoroutine(Looking(position, slow ? 2f : 1f, back));
    }

    private IEnumerator Looking(Vector3 position, float time, bool back)
    {
        Quaternion from = transform.rotation;
        Vector3 direction = position - transform.position;
        direction.y = 0;
        yield return Turn(from, Quaternion.LookRotation(direction), time);
        if (back)
        {
            yield return new WaitForSeconds(1f);
            yield return Turn(transform.rotation, from, time);
        }
        Singleton<ScriptEditor>.GetInstance().NextStep();
    }

    private IEnumerator Turn(Quaternion from, Quaternion to, float time)
    {
        for (float t = 0; t < 1; t += Time.deltaTime / time)
        {
            transform.rotation = Quaternion.Slerp(from, to, t);
            yield return null;
        }
        transform.rotation = to;
    }

    public void StartShake() { shaking = true; }
    public void StopShake() { shaking = false; }
}
