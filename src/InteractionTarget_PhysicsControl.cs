/*
 * A one-shot target. On use it stops being interactable, clears the prompt and makes its own
 * Rigidbody non-kinematic so physics moves it. After 1.5 seconds it cross-fades BossAnimator into
 * Base.Death1. It then asks the script editor to shake, advances the script, and asks the main
 * camera to play InteractSound by name.
 */
using UnityEngine;
using System.Collections;

public class InteractionTarget_PhysicsControl : InteractionTarget
{
    public Animator BossAnimator;

    public string text;
    public AudioClip InteractSound;
    public bool NextScriptStep;
    public bool InteractableByDefault = true;

    protected override void Init()
    {
        Interactable = this.InteractableByDefault;
    }

    public override void OnPlayerEnter()
    {
        Singleton<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, text, true);
    }

    public override void NotPlayer(Collider other)
    {
    }

    public override void Interact(bool byscript = false)
    {

        // Nothing happens while this component or its object is inactive, since no coroutine can
        // start then.
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(BossKiller());
        }



    }

    private IEnumerator BossKiller()
    {
        Interactable = false;
        Singleton<InteractionManager>.GetInstance().ClearTarget(this);
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        yield return new WaitForSeconds(1.5f);
        this.BossAnimator.CrossFade(Animator.StringToHash("Base.Death1"), 0.1f);


        

        
	    // SendMessage finds these methods by name at run time, so renaming them on the receivers
	    // breaks these calls.
	    Singleton<ScriptEditor>.GetInstance().SendMessage("SetShakeAmplitude", 1f);
		Singleton<ScriptEditor>.GetInstance().SendMessage("Shake", 2f);
        Singleton<ScriptEditor>.GetInstance().NextStep();
        if (InteractSound != null)
        {
            Camera.main.SendMessage("PlaySound", InteractSound.name);
        }
    }

    public override void Drop()
    {
    }

    public void Enable()
    {
        Interactable = true;
    }

    public void Disable()
    {
        Interactable = false;
    }
}
