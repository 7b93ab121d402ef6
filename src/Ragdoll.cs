/*
 * Switches a character between an animated pose and a physics ragdoll by toggling the isKinematic
 * flag of every child Rigidbody, and can afterwards strip the ragdoll's physics components. Awake
 * gathers the child rigidbodies, CharacterJoints and AutoLinkJoint components. OnEnable restores
 * the animated state and ToRagdollExplode hands the body to physics. The isRagdoll setter starts
 * two coroutines: one clears the bodies' velocities a frame later, the other makes them kinematic
 * again after SleepTimer seconds. DestroyRagdoll removes the collected components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour
{
	Animator Animator;

    AI_Agent aiAgent;

    UnityEngine.NavMeshAgent agent;


    public bool RemoveRagdoll = true;

	List<Rigidbody> Bodies=new List<Rigidbody>();
    List<CharacterJoint> Joints=new List<CharacterJoint>();
    List<AutoLinkJoint> Linkers = new List<AutoLinkJoint>();

	/// <summary>
	/// Seconds the bodies stay under physics before sTimer makes them kinematic again.
	/// </summary>
	public float SleepTimer=5;
	/// <summary>
	/// Starts true so that the first OnEnable, which assigns false, really runs the setter and
	/// makes every body kinematic.
	/// </summary>
	bool State=true;
    public bool isRagdoll
    {
        get
        {
            return State;
        }
        set
        {
            // Assigning the current value does nothing, so the coroutines start only on a real
            // change from false to true.
            if (value != State)
            {
                if (value == true)
                {
                    foreach (Rigidbody r in Bodies)
                        r.isKinematic = false;

                    // The coroutines start only while this component is active and enabled;
                    // otherwise the bodies go non-kinematic but keep their velocities and are
                    // never frozen by the timer.
                    if (isActiveAndEnabled) StartCoroutine(RagdollFix());
					if (isActiveAndEnabled) StartCoroutine(sTimer());
                }

                if (value == false)
                    foreach (Rigidbody r in Bodies)  r.isKinematic = true;

                State = value;
            }
        }
    }

    private void Awake()
    {
        Animator = Animator ?? GetComponent<Animator>();
        aiAgent = aiAgent ?? GetComponent<AI_Agent>();
        agent = agent ?? GetComponent<UnityEngine.NavMeshAgent>();

        Bodies.Clear();
        Bodies.AddRange(GetComponentsInChildren<Rigidbody>());

        Joints.AddRange(GetComponentsInChildren<CharacterJoint>());

        Linkers.AddRange(GetComponentsInChildren<AutoLinkJoint>());
    }


	void OnEnable()
    {
        // ToRagdollExplode switches the animator off and sTimer doesn't switch it back on, so
        // enabling the object is what restores animation.
        Animator.enabled=true;
        isRagdoll = false;
    }

    IEnumerator sTimer()
    {
        yield return new WaitForSeconds(SleepTimer);
        isRagdoll = false;
    }

    public void ToRagdoll()
    {
    }

    public void ToRagdollExplode()
    {
        // Animator and NavMeshAgent are switched off before physics takes over, so they no longer
        // move the bones or the character.
        Animator.enabled = false;
        agent.enabled = false;

        isRagdoll = true;
    }

    //Resets the velocities.
    IEnumerator RagdollFix()
    {
        // The velocities are cleared one frame after the switch rather than inside the setter.
        yield return null;
        foreach (Rigidbody r in Bodies)
        {
            r.velocity = Vector3.zero;
            r.angularVelocity = Vector3.zero;
        }
    }

    public void DestroyRagdoll()
    {
        // The lists are rebuilt first, so components added since Awake are removed too. Removal
        // runs linkers, then joints, then rigidbodies, and rigidbodies on objects whose name
        // contains "knee" are kept.
        if (RemoveRagdoll)
        {
            Bodies.Clear();
            Joints.Clear();
            Linkers.Clear();

            Bodies.AddRange(GetComponentsInChildren<Rigidbody>());

            Joints.AddRange(GetComponentsInChildren<CharacterJoint>());

            Linkers.AddRange(GetComponentsInChildren<AutoLinkJoint>());

            foreach (var item in Linkers)
            {
                Destroy(item);
            }

            foreach (CharacterJoint cj in Joints)
            {
                Destroy(cj);
            }

            foreach (Rigidbody r in Bodies)
            {
                if (!r.gameObject.name.Contains("knee")) Destroy(r);
            }
        }
    }

}
