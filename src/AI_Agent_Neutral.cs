/// <summary>
/// Sets up a neutral agent that registers with NewAI and, when an alive and idle enemy touches it,
/// becomes that enemy's eat target. Any damage sets its Health to zero.
/// </summary>
public class AI_Agent_Neutral : AI_Agent  {

	private UnityEngine.Rigidbody rb;

	public override void Init()
	{
		this.rb = base.gameObject.GetComponent<UnityEngine.Rigidbody>();
		if (this.rb == null)
		{
			this.rb = base.gameObject.AddComponent<UnityEngine.Rigidbody>();
		}
		this.rb.isKinematic = true;
		// The root bone is resolved only once and then handed to enemies as their EatTarget.
		if (this.root_bone == null)
		{
			this.root_bone = base.GetComponentInChildren<UnityEngine.SkinnedMeshRenderer>().rootBone.gameObject;
		}
		this.AIType = AI_Agent._AI_Type.Neutral_AI;
		this.OnHealthChanged = (System.Action)System.Delegate.Combine(this.OnHealthChanged, new System.Action(this.EatTrigger));
		this.Health = base.BaseHealth;
        Singleton<NewAI>.GetInstance().RegisterNeutralUnit(gameObject);
	}

	protected override void TriggerEnterAction(UnityEngine.Collider other)
	{
		if (other.tag == "Enemy")
		{
			AI_Agent_Enemy EnemyAgent = other.GetComponentInParent<AI_Agent_Enemy>();
			// Only a living enemy with no current target and no eat target is redirected, so an
			// enemy that is already busy keeps its task.
			if (EnemyAgent.Health > 0 && EnemyAgent.CurrentTarget == null && EnemyAgent.EatTarget == null)
			{
				EnemyAgent.EatTarget = this.root_bone;
				EnemyAgent.GetUnit().SetEat();
			}
		}
	}

	public override void TakeDamage(int DamageValue)
    {
        // Any damage amount is fatal.
        Health = 0;
	}

	public override void Die()
	{
		base.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
	}

	private void OnDestroy()
	{
	}
}
