/*
 * The "use" prompt of the object the player stands at: its text and a button. A tap on the button
 * fills the bar over the target's fill time and then the target is used. A target that is shown
 * but not allowed (an intact barricade) gets a button that can't be tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionManager : Singleton<InteractionManager>
{
    public GameObject Prompt;
    public Text PromptText;
    public Button UseButton;
    public Image Fill;

    private InteractionTarget target;
    private float timeToFill;
    private float filled = -1f;

    private void Start()
    {
        UseButton.onClick.AddListener(Use);
    }

    public void SetTarget(InteractionTarget target, float timeToFill, string text, bool allowed)
    {
        this.target = target;
        this.timeToFill = timeToFill;
        filled = -1f;
        Fill.fillAmount = 0f;
        PromptText.text = Singleton<LocalizationManager>.GetInstance().Localize(text);
        UseButton.interactable = allowed;
        Prompt.SetActive(true);
    }

    /// <summary>
    /// Another object's target stays.
    /// </summary>
    public void ClearTarget(InteractionTarget target)
    {
        if (this.target != target)
            return;
        this.target = null;
        filled = -1f;
        Prompt.SetActive(false);
    }

    private void Use()
    {
        filled = 0f;
    }

    private void Update()
    {
        if (target == null || filled < 0f)
            return;
        filled += Time.deltaTime;
        Fill.fillAmount = filled / timeToFill;
        if (filled >= timeToFill)
        {
            filled = -1f;
            target.Interact();
        }
    }
}
