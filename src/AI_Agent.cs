/*
 * Base of every character the AI deals with: the player, zombies, neutral people, and a barricade
 * zombies attack. It holds health and the current target, raising OnHealthChanged and
 * OnTargetChanged on each change, and the senses NewAI reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_Agent : MonoBehaviour
{
    public enum _AI_Type { Enemy_AI, Neutral_AI }

    [Serializable]
    public class FieldOfView
    {
        public float Distance;
        public float Angle;
        public bool isHear;
    }

    public _AI_Type AIType;
    public int BaseHealth = 100;
    public float AttackRange = 2f;
    public float AttackRangeTolerance = 1.5f;
    public bool ArenaMode;
    public bool Patrol;
    public bool ShowOnRadar = true;
    public List<Transform> Waypoints = new List<Transform>();
    public FieldOfView[] FieldsOfView = new FieldOfView[0];
    public GameObject root_bone;
    public GameObject EatTarget;

    public Action OnHealthChanged;
    public Action OnTargetChanged;

    private int health;
    private GameObject currentTarget;

    public virtual int Health
    {
        get { return health; }
        set
        {
            health = value;
            if (OnHealthChanged != null) OnHealthChanged();
        }
    }

    public GameObject CurrentTarget
    {
        get { return currentTarget; }
        set
        {
            currentTarget = value;
            if (OnTargetChanged != null) OnTargetChanged();
        }
    }

    void Start()
    {
        // Pools initialise the zombies they make; every other agent initialises itself here, once.
        if (!(this is AI_Agent_Enemy))
            Init();
    }

    void OnEnable()
    {
        InitOnEnable();
    }

    void OnTriggerEnter(Collider other)
    {
        TriggerEnterAction(other);
    }

    public virtual void Init()
    {
        Health = BaseHealth;
    }

    protected virtual void InitOnEnable() { }

    protected virtual void TriggerEnterAction(Collider other) { }

    public virtual void TakeDamage(int DamageValue)
    {
        Health -= DamageValue;
    }

    public virtual void Die() { }

    /// <summary>
    /// Ends a character whose health has run out, as when zombies have eaten it.
    /// </summary>
    public void EatTrigger()
    {
        if (Health <= 0)
            Die();
    }
}
