/*
 * A target that shows its text as the prompt when the player enters. On use it can advance the
 * script, asks the main camera to play InteractSound by name, clears the prompt, and destroys its
 * whole GameObject when SelfDestruct is set.
 */
using UnityEngine;

public class InteractionTarget_SendMessage : InteractionTarget
{
    public string text;
    public AudioClip InteractSound;
    public bool NextScriptStep;
    public bool InteractableByDefault = true;
    public bool SelfDestruct = true;

    protected override void Init()
    {
        Interactable = this.InteractableByDefault;
    }

    public override void OnPlayerEnter()
    {
        // There is no Interactable check here because the base class calls OnPlayerEnter only
        // while the target is interactable.
        Singleton<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, text, true);
    }

    public override void NotPlayer(Collider other)
    {
        
    }

    /// <summary>
    /// Order matters: advance the script when NextScriptStep is set, play the sound, and clear the
    /// prompt before the optional self-destroy.
    /// </summary>
    public override void Interact(bool byscript = false)
    {

        if (NextScriptStep)
        {
            Singleton<ScriptEditor>.GetInstance().NextStep();
        }

        if (InteractSound != null)
        {
            Camera.main.SendMessage("PlaySound", InteractSound.name);
        }

        Singleton<InteractionManager>.GetInstance().ClearTarget(this);

        if(SelfDestruct)
        {
            // Destroy takes effect at the end of the frame, after this method has returned.
            Destroy(gameObject);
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
