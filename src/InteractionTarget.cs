/*
 * Base class for objects the player can use inside a trigger. Start waits frame by frame until
 * gameplay loading reports done, then calls the subclass Init. A Player entry while Interactable
 * goes to OnPlayerEnter. Any other entry goes to NotPlayer, and that includes the player when the
 * object isn't interactable. Leaving the trigger clears this object as the InteractionManager
 * target, and so does switching Interactable off. Every set of Interactable raises
 * onInteractableChanged.
 */
using System.Collections;
using UnityEngine;

public abstract class InteractionTarget : MonoBehaviour
{
    private bool _Interactable;
    public System.Action onInteractableChanged;
    public float TimeToFill;

	IEnumerator Start()
	{
		while (!Singleton<LoadGameplayComponent>.GetInstance().isLoaded)
		{
			yield return null;
		}
		Init();
	}

	protected abstract void Init();

    private void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "Player") && Interactable)
        {
            OnPlayerEnter();
        }
        else
        {
            NotPlayer(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            Singleton<InteractionManager>.GetInstance().ClearTarget(this);
        }
    }

    public abstract void OnPlayerEnter();

    public abstract void NotPlayer(Collider other);

	public bool Interactable
	{
		get
		{
			return _Interactable;
		}
		set
		{
			_Interactable = value;
            if (!value)
            {
                Singleton<InteractionManager>.GetInstance().ClearTarget(this);
            }
            if (onInteractableChanged != null)
            {
                onInteractableChanged();
            }
		}
	}

	public abstract void Interact(bool byscript = false);
	public abstract void Drop();
}
