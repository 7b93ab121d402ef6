/*
 * A door that moves and rotates its parts between a closed pose and an open pose, playing sounds
 * and toggling a nav-mesh obstacle and an occlusion portal. Interact flips State and starts IEOpen
 * or IEClose. Both coroutines share the field time as progress from 0 to 1, so a move that is
 * reversed midway carries on from the current pose instead of jumping. Locking closes an open door
 * and blocks the player, while scripted calls still get through. A positive CallDelay makes the
 * first opening wait, with the Wait material on the buttons, before anything moves.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class InteractionTarget_Door : InteractionTarget
{
    private enum _State
    {
        Open,
        Close
    }

    [SerializeField]
    private _State State = _State.Close;
    public float speed = 1f;
    /// <summary>
    /// Always ±1, and it multiplies only the open Euler angles. Open sets it, and only for doors
    /// with one rotating part.
    /// </summary>
    private int RotationDirection = 1;

    [SerializeField]
    private bool _isLocked;
    /// <summary>
    /// Counted down to zero by the first opening, and it stays zero after that.
    /// </summary>
    public float CallDelay;

    public MeshRenderer[] Buttons;
    public Material Locked;
    public Material Unlocked;
    public Material Wait;
    
    public AudioClip MoveSound;
    public AudioClip StopSound;
    private AudioSource Source;

    private NavMeshObstacle Obstacle;
    private OcclusionPortal Portal;


    /// <summary>
    /// Each open and closed array must have at least as many entries as its object array, matched
    /// by index.
    /// </summary>
    public Transform[] MovingObjects;
    public Vector3[] MovingObjectsClosed;
    public Vector3[] MovingObjectsOpen;

    public Transform[] RotatingObjects;
    public Vector3[] RotatingObjectsClosed;
    public Vector3[] RotatingObjectsOpen;


    public bool isLocked
    {
        get
        {
            return _isLocked;
        }
        set
        {
            _isLocked = value;
            OnLockedChange();
        }
    }

    /// <summary>
    /// Progress shared by IEOpen and IEClose: 0 is closed and 1 is open. Each coroutine ends by
    /// setting it to exactly its end value.
    /// </summary>
    private float time;

    /// <summary>
    /// Needs Portal from Init, so isLocked shouldn't be set before Init runs. Locking an open door
    /// switches State to Close first, so the portal turns off at once instead of when the door
    /// finishes shutting.
    /// </summary>
    private void OnLockedChange()
    {
        Interactable = !_isLocked;
        if (State == _State.Open && _isLocked)
        {
            StopAllCoroutines();
            Close();
        }
        SetButtonsMaterial(_isLocked ? Locked : Unlocked);
        Portal.open = (State == _State.Open);
    }

    private void SetButtonsMaterial(Material material)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].sharedMaterial = material;
        }
    }

    protected override void Init()
	{
        Obstacle = GetComponent<NavMeshObstacle>();
        Portal = GetComponent<OcclusionPortal>();
        var groups = new System.Collections.Generic.List<AudioMixerGroup>();
        groups.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
        Source = base.gameObject.AddComponent<AudioSource>();
        // Sends the added audio source to the loaded mixer group named Effects. Find gives null
        // when there is none.
        Source.outputAudioMixerGroup = groups.Find((AudioMixerGroup query) => query.name == "Effects");
        Interactable = !_isLocked;
        SetButtonsMaterial(_isLocked ? Locked : Unlocked);
        Portal.open = (State == _State.Open);
        // Snaps the parts to the pose for the serialized starting State, with no animation.
        SetObjectsTransforms();
	}

    private void SetObjectsTransforms()
    {
        for (int i = 0; i < MovingObjects.Length; i++)
        {
            MovingObjects[i].localPosition = State == _State.Open ? MovingObjectsOpen[i] : MovingObjectsClosed[i];
        }
        for (int i = 0; i < RotatingObjects.Length; i++)
        {
            // Only the open angles take the direction, so a single-part door can swing either way
            // from the same closed pose.
            RotatingObjects[i].localRotation = State == _State.Open ? Quaternion.Euler(RotationDirection * RotatingObjectsOpen[i]) : Quaternion.Euler(RotatingObjectsClosed[i]);
        }
        // The obstacle blocks navigation only while the door is closed.
        Obstacle.enabled = State == _State.Close;
    }

    public override void OnPlayerEnter()
    {
        UpdateTarget();
    }

    public override void NotPlayer(Collider other)
    {
    }

    public override void Interact(bool byscript = false)
    {
        // Scripted calls ignore the lock and skip the prompt refresh.
        if (isLocked && !byscript)
        {
            return;
        }
        // Stops a move in progress, so the new one picks up from the current value of time.
        StopAllCoroutines();
        if (State == _State.Open)
        {
            Close();
        }
        else
        {
            Open();
        }
        if (!byscript)
        {
            UpdateTarget();
        }
    }

    private void Open()
    {
        if (State == _State.Open)
        {
            return;
        }
        // With a single rotating part, the swing sign depends on which side of transform.up the
        // camera lies. Mathf.Sign returns 1 for zero, so the result is always ±1. Other doors keep
        // 1 and swing to their configured open angles.
        if (RotatingObjects.Length == 1)
        {
            GameObject child = RotatingObjects[0].transform.GetChild(0).gameObject;
            Vector3 center = child.GetComponent<MeshRenderer>().bounds.center;
            Vector3 normalized = Vector3.Normalize(center - Camera.main.transform.position);
            RotationDirection = (int)Mathf.Sign(Vector3.Dot(normalized, transform.up));
        }
        State = _State.Open;
        // The portal opens as the door starts to move, and IEClose closes it once shut.
        Portal.open = true;
        PlaySound(MoveSound, true);
        // If inactive, only State, the portal and the sound change, and the poses keep their old
        // values.
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(IEOpen());
        }
    }

    IEnumerator IEOpen()
    {
        // The script advances as soon as the wait begins, and the door is not interactable until
        // the countdown reaches zero.
        if (CallDelay > Mathf.Epsilon)
        {
            Interactable = false;
            Singleton<ScriptEditor>.GetInstance().NextStep();
            SetButtonsMaterial(Wait);
            while (CallDelay > 0f)
            {
                CallDelay -= Time.deltaTime;
                yield return null;
            }
            CallDelay = 0f;
            Interactable = true;
            SetButtonsMaterial(Unlocked);
        }

        // Example: at speed 1 and 60 fps, time grows by about 0.0167 each frame, so a full opening
        // takes about one second, and from a half-closed 0.5 it takes half a second.
        while (time < 1f)
        {
            for (int i = 0; i < MovingObjects.Length; i++)
            {
                MovingObjects[i].localPosition = Vector3.Lerp(MovingObjectsClosed[i], MovingObjectsOpen[i], time);
            }
            for (int i = 0; i < RotatingObjects.Length; i++)
            {
                RotatingObjects[i].localRotation = Quaternion.Lerp(Quaternion.Euler(RotatingObjectsClosed[i]), Quaternion.Euler(RotationDirection * RotatingObjectsOpen[i]), time);
            }
            time += Time.deltaTime * speed;
            yield return null;
        }
        // The last pose the loop draws is from before time passes 1, so this snaps the parts to
        // the exact open pose.
        SetObjectsTransforms();
        time = 1f;
        yield return null;
        PlaySound(StopSound, false);
        // The obstacle goes off only once the door is fully open, and IEClose turns it back on as
        // soon as closing starts.
        Obstacle.enabled = false;
    }

    private void Close()
    {
        if (State == _State.Close)
        {
            return;
        }
        State = _State.Close;
        PlaySound(MoveSound, true);
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(IEClose());
        }
    }

    IEnumerator IEClose()
    {
        // Navigation is blocked as soon as closing starts, before the parts move.
        Obstacle.enabled = true;
        while (time > 0f)
        {
            for (int i = 0; i < MovingObjects.Length; i++)
            {
                MovingObjects[i].localPosition = Vector3.Lerp(MovingObjectsClosed[i], MovingObjectsOpen[i], time);
            }
            for (int i = 0; i < RotatingObjects.Length; i++)
            {
                RotatingObjects[i].localRotation = Quaternion.Lerp(Quaternion.Euler(RotatingObjectsClosed[i]), Quaternion.Euler(RotationDirection * RotatingObjectsOpen[i]), time);
            }
            time -= Time.deltaTime * speed;
            yield return null;
        }
        SetObjectsTransforms();
        // The portal stays open until the door is fully shut.
        Portal.open = false;
        time = 0f;
        yield return null;
        PlaySound(StopSound, false);
    }

    private void UpdateTarget()
    {
        Singleton<InteractionManager>.GetInstance().ClearTarget(this);
        if (!isLocked)
        {
            // The prompt shows Close when the door is open, Call while a delay remains, and Open
            // otherwise.
            Singleton<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, (State == _State.Open) ? "Close" : ((CallDelay > Mathf.Epsilon) ? "Call" : "Open"), true);
        }
    }

    public override void Drop()
    {
    }

    public void Lock()
    {
        isLocked = true;
    }

    public void Unlock()
    {
        isLocked = false;
    }

    private void PlaySound(AudioClip clip, bool loop)
    {
        // Stopping first makes the new clip start from its beginning. The move sound loops until
        // the stop sound replaces it.
        Source.Stop();
        Source.clip = clip;
        Source.loop = loop;
        Source.Play();
    }

}
