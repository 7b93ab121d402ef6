/*
 * A barricade whose state is the health of the AI_Agent on the same object. Health above half of
 * BaseHealth shows the full mesh, health above zero shows the half mesh, and zero or less shows
 * the destroyed mesh. Interacting flips between destroyed and full health. The prompt reads
 * Construct while destroyed and Destroy otherwise.
 */
using UnityEngine;

public class InteractionTarget_Barricade : InteractionTarget
{
    public GameObject Full;
    public GameObject Half;
    public GameObject Destroyed;

    private AI_Agent aiAgent;


    protected override void Init()
	{
        // Keeps an agent that was already assigned, and otherwise takes the one on this object,
        // which must exist.
        aiAgent = aiAgent ?? GetComponent<AI_Agent>();
        aiAgent.OnHealthChanged += ShowBarricadeMesh;
        // Arena levels start the barricade at 0, destroyed, and only then is it interactable from
        // the start. Other levels start it at 300 health.
        aiAgent.Health = Singleton<Levels_Manager>.GetInstance().currentLevel.isArena ? 0 : 300;
		Interactable = aiAgent.Health == 0;
        aiAgent.OnHealthChanged += Radar;
	}

    private void Radar()
    {
        aiAgent.ShowOnRadar = Interactable;
    }

    private void ShowBarricadeMesh()
    {
        Full.SetActive(aiAgent.Health > aiAgent.BaseHealth / 2);
        // With BaseHealth 300, health 151 shows Full, while 150 is not above half and shows Half.
        Half.SetActive((aiAgent.Health > 0) && !(aiAgent.Health > aiAgent.BaseHealth / 2));
        Destroyed.SetActive(aiAgent.Health <= 0);
        if (aiAgent.Health <= 0)
        {
            aiAgent.Die();
            Singleton<InteractionManager>.GetInstance().ClearTarget(this);
        }
    }

    public void CoolDown()
    {
        // Calls SetInteractable by name after 60 seconds, so renaming that method breaks the
        // cooldown.
        Invoke("SetInteractable", 60f);
    }

    private void SetInteractable()
    {
        Interactable = true;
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
        if (aiAgent.Health <= 0)
        {
            Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_eat_this);
            aiAgent.Health = aiAgent.BaseHealth;
            Interactable = true;
        }
        else
        {
            Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_i_gave_birth_to_you_ill_kill_you);
            aiAgent.Health = 0;
        }
        UpdateTarget();
    }

    private void UpdateTarget()
    {
        Singleton<InteractionManager>.GetInstance().ClearTarget(this);
        Singleton<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, (aiAgent.Health > 0) ? "Destroy" : "Construct", aiAgent.Health <= 0);
    }

    public override void Drop()
    {
    }
}
