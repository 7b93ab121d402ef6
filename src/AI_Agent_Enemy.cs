/// <summary>
/// Drives a pooled enemy through its life and death. InitOnEnable caches instances of the body and
/// hair materials and gives them a fresh face index, a blood color and a zero burn value. Init
/// prepares physics and colliders, sets Health to 25, subscribes CheckDie to OnHealthChanged, and
/// registers with NewAI or reinitializes the unit it already has. Die runs once per life: it leaves
/// its spawn point, turns off colliders and starts DieEnemy. DieEnemy counts the kill, burns the
/// materials away, hands the object to the Respawner and unsubscribes CheckDie.
/// </summary>
public class AI_Agent_Enemy : AI_Agent  {

    public UnityEngine.PhysicMaterial FireSparks;

	public int NewAIid;

	public System.Collections.Generic.List<UnityEngine.Material> ZombieMaterials;

	private System.Collections.Generic.List<UnityEngine.Material> HairMaterials;

	private System.Collections.Generic.List<UnityEngine.Collider> Colliders;

	private bool DieState;

    public Smooth.Pools.Pool<UnityEngine.GameObject> pool;

    private UnityEngine.Animator Animator;

	public bool isDoctor;

	public bool isWorker;

	public bool isOffice;

	public bool isSport;

	public bool isMilitary;

	public bool isCivillian;

	public bool isPolice;

	public SpawnPoint point;

	private UnityEngine.Rigidbody rb;

	public AI_Agent_Enemy() : base()
	{
		this.NewAIid = -1;
		this.ZombieMaterials = new System.Collections.Generic.List<UnityEngine.Material>();
		this.HairMaterials = new System.Collections.Generic.List<UnityEngine.Material>();
		this.Colliders = new System.Collections.Generic.List<UnityEngine.Collider>();
	}

	protected override void InitOnEnable()
	{
		// The body materials are cached only once, so the model needs at least two skinned mesh
		// renderers. Reading .material gives each renderer its own material instance, so the
		// shader edits below affect only this enemy.
		if (this.ZombieMaterials.Count <= 0)
		{
			this.ZombieMaterials.Add(base.GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>(true)[0].material);
			this.ZombieMaterials.Add(base.GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>(true)[1].material);
		}
		// Hair materials are gathered only if the Hairs node exists. Female models add three hair
		// meshes, and a pumpkin mesh adds one more.
		if (this.HairMaterials.Count <= 0 && base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs") != null)
		{
			if (base.transform.name.Contains("Female"))
			{
				this.HairMaterials.Add(base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs/Hair_1").GetComponent<UnityEngine.MeshRenderer>().material);
				this.HairMaterials.Add(base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs/Hair_2").GetComponent<UnityEngine.MeshRenderer>().material);
				this.HairMaterials.Add(base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs/Hair_3").GetComponent<UnityEngine.MeshRenderer>().material);
			}
			if (base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs/pumpkin/Sphere001") != null)
			{
				this.HairMaterials.Add(base.transform.Find("master/Reference/Hips/Spine/Spine1/Spine2/Neck/Head/Hairs/pumpkin/Sphere001").GetComponent<UnityEngine.MeshRenderer>().material);
			}
		}
		// Both body materials share one face index and one blood color for each activation.
		// Setting _Value to 0 clears the burn left by a previous DieEnemy.
		int view_face = Utils.RandomRange(0, 7);
		// x falls in 0 to 0.5 and z in 0 to 1, while y and w stay at 1.
		UnityEngine.Vector4 value = new UnityEngine.Vector4(UnityEngine.Random.Range(0f, 0.5f), 1.0f, UnityEngine.Random.Range(0.0f, 1f), 1f);
		foreach (UnityEngine.Material material in this.ZombieMaterials)
		{
			material.SetInt("_Value", 0);
			material.SetInt("_Face", view_face);
			material.SetVector("_BloodColor", value);
		}
		foreach (UnityEngine.Material hairMaterial in this.HairMaterials)
		{
			hairMaterial.SetFloat("_Value", 0f);
		}
	}

	public override void Init()
	{
		this.rb = base.gameObject.GetComponent<UnityEngine.Rigidbody>();
		if (this.rb == null)
		{
			this.rb = base.gameObject.AddComponent<UnityEngine.Rigidbody>();
		}
		this.rb.isKinematic = true;
		// Colliders are collected once, including inactive children and this object's own
		// colliders, so SetColliders toggles all of them.
		if (this.Colliders.Count == 0)
		{
			this.Colliders.AddRange(base.GetComponentsInChildren<UnityEngine.Collider>(true));
		}
		// root_bone is kept if already set; otherwise it comes from the first skinned mesh
		// renderer and later positions the death effect.
		this.root_bone = this.root_bone ?? base.GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>(true)[0].rootBone.gameObject;
		if (this.Animator == null)
		{
			this.Animator = base.GetComponent<UnityEngine.Animator>();
		}
		this.AIType = AI_Agent._AI_Type.Enemy_AI;
		base.gameObject.tag = "Enemy";
		base.GetComponent<UnityEngine.CapsuleCollider>().enabled = true;
		this.CurrentTarget = null;
		this.Health = 25;
		this.SetColliders(true);
		this.DieState = false;
		// The handler is added on every Init and removed at the end of DieEnemy.
		this.OnHealthChanged = (System.Action)System.Delegate.Combine(this.OnHealthChanged, new System.Action(this.CheckDie));

		// NewAIid stays -1 until the first registration; later Inits reuse that slot in
		// NewAI.AIUnits.
		if (this.NewAIid < 0) {
            this.NewAIid = Singleton<NewAI>.GetInstance().RegisterEnemyUnit(gameObject);
		}
		else {
            Singleton<NewAI>.GetInstance().AIUnits[this.NewAIid].Init();
		}
	}

	private void CheckDie()
	{
		if (this.Health <= 0)
		{
			this.Die();
		}
	}

	public override void TakeDamage(int DamageValue)
	{
		// Only lowers Health; reacting to death is left to CheckDie on OnHealthChanged.
		this.Health -= DamageValue;
	}

	public override void Die()
	{
		// DieState makes the death sequence run once per life, and Init clears it again.
		if (!this.DieState)
		{
			this.DieState = true;
			this.Health = 0;
			if (this.point !=null)
			{
				this.point.Spawned.Remove(this);
			}
			this.point = null;
			this.SetColliders(false);
			base.GetComponent<UnityEngine.CapsuleCollider>().enabled = false;
			// A coroutine cannot start on an inactive object, so in that case the burn and the
			// despawn do not happen here.
			if (base.isActiveAndEnabled)
			{
				base.StartCoroutine(this.DieEnemy());
			}
		}
	}
    private System.Collections.IEnumerator DieEnemy()
	{
        // The kill is counted at once, before the one-second delay.
        Singleton<StatisticsManager>.GetInstance().Kills++;
		yield return new UnityEngine.WaitForSeconds(1f);
		float Burn = 0f;
        Singleton<EffectManager>.GetInstance().InstantiateEffect(FireSparks, root_bone.transform.position, root_bone.transform.up, null);
			while (Burn < 1f)
			{
				ZombieMaterials[0].SetFloat("_Value", UnityEngine.Mathf.Clamp(Burn, 0f, 1f));
				ZombieMaterials[1].SetFloat("_Value", UnityEngine.Mathf.Clamp(Burn, 0f, 1f));
				if (HairMaterials != null)
				{
					for (int i = 0; i < HairMaterials.Count; i = i + 1)
					{
						HairMaterials[i].SetFloat("_Value", UnityEngine.Mathf.Clamp(Burn, 0f, 1f));
					}
				}
				yield return null;
				// Burn rises 2 per second, so the fade lasts about half a second; at 60 fps each
				// frame adds about 0.033, roughly 30 frames.
				Burn += UnityEngine.Time.deltaTime * 2f;
			}

		// The burn must finish before the object returns to the pool.
		Singleton<Dispather>.GetInstance().Respawner.Despawn(this);
		this.OnHealthChanged -= this.CheckDie;
	}

	private void SetColliders(bool isOn)
	{
		foreach (UnityEngine.Collider childCollider in this.Colliders)
		{
			childCollider.enabled = isOn;
		}
	}

    /// <summary>
    /// Valid only after Init has set NewAIid.
    /// </summary>
    public global::NewAI.AIUnit GetUnit() {
        return Singleton<NewAI>.GetInstance().AIUnits[NewAIid];
    }
}
