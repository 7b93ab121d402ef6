/*
 * Runs a per-frame state machine for every registered creature and keeps shared lists of units,
 * enemies and targets that the detectors search. Each AIUnit has one current action delegate, a
 * list of detector delegates and a one-shot decision delegate. The manager's Update calls them in
 * that order, so a detector only queues the next state and the switch happens after every detector
 * has run. States move by calling a Set method, which plays an animation, installs detectors, and
 * often starts a countdown whose callback queues the following state. Beacons and arena mode push
 * creatures into Walk or Chase from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide manager reached through Singleton&lt;NewAI&gt;. Units look up AITargets and AIEnemies
/// through it when searching for prey.
/// </summary>
public class NewAI : Singleton<NewAI>
{
    /// <summary>
    /// Subset of AIUnits that can be lured by AddBeacon or sent by Arena. Entries whose GameObject
    /// has been destroyed are pruned only when the next enemy registers.
    /// </summary>
    public List<AIUnit> AIEnemies = new List<AIUnit>();
    /// <summary>
    /// Units that enemies may detect and chase. RegisterHuman adds to it; the register methods for
    /// enemies and neutrals never do.
    /// </summary>
    public List<AIUnit> AITargets = new List<AIUnit>();
    /// <summary>
    /// Every registered unit, indexed by the number the register methods return. Slot 0 is kept for
    /// the human, so the first register call of any kind inserts a null placeholder there.
    /// </summary>
    public List<AIUnit> AIUnits = new List<AIUnit>();
    /// <summary>
    /// Single shared lure object, created on first use. Its "Beacon" tag lets the chase and target
    /// detectors treat it as a temporary target.
    /// </summary>
    private GameObject Beacon;
    /// <summary>
    /// Reused for each enemy's path test in AddBeacon and replaced on every test.
    /// </summary>
    private NavMeshPath nmpath;

    /// <summary>
    /// Set by the Set methods for outside checks and for AddBeacon's filter. Only SetDie reads it
    /// to choose behaviour, sending Crawl units to the crawl death.
    /// </summary>
    public enum AIUnitState
    {
        None, Idle, Walk, Wander, Chase, Attack, Damage, Eat, Crawl, Dead
    }

    public delegate void AIActionDelegate();

    public delegate void AIDecisionDelegate();

    /// <summary>
    /// The enter and exit hooks receive the action delegate being entered or left. The default
    /// hooks ignore it.
    /// </summary>
    public delegate void OnStateEnterDelegate(AIActionDelegate action);

    public delegate void OnStateExitDelegate(AIActionDelegate action);

    /// <summary>
    /// Returns the unit's index in AIUnits and also adds it to AIEnemies. If AIUnits is [human, A,
    /// B] and A's GameObject has been destroyed, slot 1 is reused and 1 is returned; with no free
    /// slot the unit is appended and the new last index is returned.
    /// </summary>
    public int RegisterEnemyUnit(GameObject unit)
    {
        // Reserves slot 0 for the human so that a later RegisterHuman can overwrite it without
        // moving enemy indices.
        if (AIUnits.Count <= 0)
        {
            AIUnits.Add(null);
        }
        // Drops enemies whose GameObject has been destroyed, relying on Unity's overloaded null
        // comparison.
        AIEnemies.RemoveAll(delegate (AIUnit query)
        {
            return query.go == null;
        });
        // A slot is free when its entry exists but its GameObject is gone. This also covers
        // entries whose constructor bailed out on a missing component and left go unset. Requiring
        // index > 0 keeps the human slot out of reuse.
        int index = AIUnits.FindLastIndex(delegate (AIUnit query)
        {
            return query != null && query.go == null;
        });
        if (index > 0)
        {
            AIUnits[index] = new AIUnit(unit, unit.GetComponent<Animator>(), unit.GetComponent<NavMeshAgent>(), unit.GetComponent<AI_Agent>(), unit.GetComponent<AudioPlayer>());
            AIEnemies.Add(AIUnits[index]);
            return index;
        }
        AIUnits.Add(new AIUnit(unit, unit.GetComponent<Animator>(), unit.GetComponent<NavMeshAgent>(), unit.GetComponent<AI_Agent>(), unit.GetComponent<AudioPlayer>()));
        AIEnemies.Add(AIUnits[AIUnits.Count - 1]);
        return AIUnits.Count - 1;
    }

    /// <summary>
    /// Removes every entry for this GameObject from both lists. Later entries in AIUnits shift
    /// down, so indices returned earlier by the register methods no longer match their units.
    /// </summary>
    public void RemoveEnemyUnit(GameObject unit)
    {
        AIUnits.RemoveAll(delegate (AIUnit query)
        {
            return query.go == unit;
        });
        AIEnemies.RemoveAll(delegate (AIUnit query)
        {
            return query.go == unit;
        });
    }

    /// <summary>
    /// Same slot reuse as RegisterEnemyUnit, but the unit goes into neither AIEnemies nor
    /// AITargets. Beacons and Arena therefore ignore it.
    /// </summary>
    public int RegisterNeutralUnit(GameObject unit)
    {
        if (AIUnits.Count <= 0)
        {
            AIUnits.Add(null);
        }
        int index = AIUnits.FindLastIndex(delegate (AIUnit query)
        {
            return query != null && query.go == null;
        });
        if (index > 0)
        {
            AIUnits[index] = new AIUnit(unit, unit.GetComponent<Animator>(), unit.GetComponent<NavMeshAgent>(), unit.GetComponent<AI_Agent>(), unit.GetComponent<AudioPlayer>());
            return index;
        }
        AIUnits.Add(new AIUnit(unit, unit.GetComponent<Animator>(), unit.GetComponent<NavMeshAgent>(), unit.GetComponent<AI_Agent>(), unit.GetComponent<AudioPlayer>()));
        return AIUnits.Count - 1;
    }

    /// <summary>
    /// Touches only AITargets; any entry in AIUnits stays in place.
    /// </summary>
    public void RemoveNeutralUnit(GameObject unit)
    {
        AITargets.RemoveAll(delegate (AIUnit query)
        {
            return query.go == unit;
        });
    }

    /// <summary>
    /// The human always lives at index 0 and is built with the GameObject-only constructor. Update
    /// skips it because it has no Animator or agent, but detectors can still read its position.
    /// Each call also appends it to AITargets again.
    /// </summary>
    public int RegisterHuman(GameObject unit)
    {
        if (AIUnits.Count <= 0)
        {
            AIUnits.Add(null);
        }
        AIUnits[0] = new AIUnit(unit);
        // Targets of an earlier scene are gone, since NewAI lives for the whole run.
        AITargets.RemoveAll(query => query.go == null);
        AITargets.Add(AIUnits[0]);
        return 0;
    }

    /// <summary>
    /// Lures nearby enemies to a ground point. Enemies whose NavMesh path from the beacon passes
    /// the distance test either chase the beacon (run) or may walk to it.
    /// </summary>
    public void AddBeacon(Vector3 position, float distance, bool run = false)
    {
        if (Beacon == null)
        {
            Beacon = new GameObject("Beacon", typeof(AI_Agent));
            Beacon.tag = "Beacon";
        }
        RaycastHit hit;
        // Projects the requested point onto the ground within 5 units below it, then snaps to the
        // nearest NavMesh point within 5 units. The result is the start of each path test. With no
        // ground there, no enemy is lured.
        if (!Physics.Raycast(position, Vector3.down, out hit, 5f))
        {
            return;
        }
        Beacon.transform.position = hit.point;
        NavMeshHit navMeshHit;
        NavMesh.SamplePosition(hit.point, out navMeshHit, 5f, NavMesh.AllAreas);
        for (int i = 0; i < AIEnemies.Count; i++)
        {
            // Because of operator precedence, Idle units qualify only while their GameObject is
            // active, whereas Walk units qualify whatever their active state.
            if ((AIEnemies[i].agent.gameObject.activeSelf && AIEnemies[i].State == AIUnitState.Idle) || AIEnemies[i].State == AIUnitState.Walk)
            {
                nmpath = new NavMeshPath();
                NavMesh.CalculatePath(navMeshHit.position, AIEnemies[i].agent.transform.position, NavMesh.AllAreas, nmpath);
                // The corners' sqrMagnitude value is compared with distance squared first, so with
                // distance 10 it must be under 100.
                if (nmpath.status == NavMeshPathStatus.PathComplete && nmpath.corners.sqrMagnitude() < distance * distance)
                {
                    // Run mode makes the beacon the chase target. ChaseDetector resets the unit to
                    // idle once it gets within attack range of a Beacon-tagged target. Without
                    // run, a value under distance itself (under 10 in the example) always sends
                    // the unit wandering. Otherwise a random roll above 50 decides, and units that
                    // fail the roll keep their current state.
                    if (run)
                    {
                        AIEnemies[i].aiAgent.CurrentTarget = Beacon;
                        AIEnemies[i].AIOff();
                        AIEnemies[i].SetChase();
                        continue;
                    }
                    else if (nmpath.corners.sqrMagnitude() < distance || Utils.RandomRange(0, 100) > 50)
                    {
                        AIEnemies[i].AIOff();
                        AIEnemies[i].WanderTo(Beacon.transform.position);
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-frame driver. For each live, fully built, active unit it runs the current action, then
    /// every detector, then the queued decision. Since the decision runs last, when several
    /// detectors assign AIDecision in the same frame the last one wins. This is why DieDetector is
    /// placed at the end of each detector list.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < AIUnits.Count; i++)
        {
            // Skips the null placeholder at slot 0, the human, units whose constructor bailed out,
            // and destroyed or inactive objects.
            if (AIUnits[i] != null && AIUnits[i].go != null && AIUnits[i].anim && AIUnits[i].agent != null && AIUnits[i].aiAgent != null && AIUnits[i].go != null && AIUnits[i].go.activeSelf)
            {
                if (AIUnits[i].AIAction != null)
                {
                    AIUnits[i].AIAction();
                }
                if (AIUnits[i].Detectors.Count > 0)
                {
                    // A detector may clear or replace this list mid-loop, for example through
                    // AIOff and Init. The indexed loop re-reads Count each pass and so stops or
                    // continues over the new list.
                    for (int j = 0; j < AIUnits[i].Detectors.Count; j++)
                    {
                        if (AIUnits[i].Detectors[j] != null)
                        {
                            AIUnits[i].Detectors[j]();
                        }
                    }
                }
                // Clearing after the call makes each decision one-shot. A decision that queues
                // another, such as Fall queuing SetCrawl, only does so from a timer or detector
                // running on a later frame.
                if (AIUnits[i].AIDecision != null)
                {
                    AIUnits[i].AIDecision();
                    AIUnits[i].AIDecision = null;
                }
            }
        }
    }

    /// <summary>
    /// Points every enemy at the main camera's GameObject and starts it chasing.
    /// </summary>
    public void Arena()
    {
        for (int i = 0; i < AIEnemies.Count; i++)
        {
            AIEnemies[i].aiAgent.CurrentTarget = Camera.main.gameObject;
            AIEnemies[i].SetChase();
        }
    }

    /// <summary>
    /// Per-creature state machine. Set methods switch state; the state's action runs every frame;
    /// detectors watch for events; timer callbacks queue follow-up states through AIDecision.
    /// </summary>
    [Serializable]
    public class AIUnit
    {
        public GameObject go;
        public Animator anim;
        public NavMeshAgent agent;
        public AI_Agent aiAgent;
        private AudioPlayer audio;
        public delegate void TimerEvent();
        /// <summary>
        /// Filled once from the runtime controller so that Init can look up clip lengths by name.
        /// </summary>
        private List<AnimationClip> AllClips = new List<AnimationClip>();
        /// <summary>
        /// Length of the clip last picked by CrossFade. SetAttack, SetHit and SetIdle read it right
        /// after CrossFade to time the state to that clip.
        /// </summary>
        private float CurrentAnimationLenght;

        public AIUnitState State = AIUnitState.Idle;
        OnStateEnterDelegate OnStateEnter;
        OnStateExitDelegate OnStateExit;
        AIActionDelegate CurrentAIAction;
        AIDecisionDelegate InternalAIDecision;
        /// <summary>
        /// Checks run every frame after the action. The Enter and Start methods replace the whole
        /// list when a state begins.
        /// </summary>
        public List<AIActionDelegate> Detectors = new List<AIActionDelegate>();
        /// <summary>
        /// Each length array is parallel to its hash array. CrossFade picks one random index and
        /// uses it for both, so the timer matches the clip actually played. hashEnemyRun has no
        /// length array because chasing is not timed.
        /// </summary>
        public readonly int[] hashIdleEnemy = { Animator.StringToHash("Base.Idle0"), Animator.StringToHash("Base.Idle1"), Animator.StringToHash("Base.Idle2") };
        private float[] IdleEnemyLenght;
        private readonly int[] hashIdleNeutral = { Animator.StringToHash("Base.IdleThinking") };
        private float[] IdleNeutralLenght;
        private readonly int[] hashEnemyWalk = { Animator.StringToHash("Base.Walk0"), Animator.StringToHash("Base.Walk1"), Animator.StringToHash("Base.Walk2"), Animator.StringToHash("Base.Walk3") };
        private float[] WalkEnemyLenght;
        private readonly int[] hashNeutralWalk = { Animator.StringToHash("Base.Walk4") };
        private float[] WalkNeutralLenght;
        private readonly int[] hashHit = { Animator.StringToHash("Base.HitL"), Animator.StringToHash("Base.HitR") };
        private float[] HitLenght;
        private readonly int[] hashDie = { Animator.StringToHash("Base.Death0"), Animator.StringToHash("Base.Death1"), Animator.StringToHash("Base.Death2") };
        private float[] DeathLenght;
        private readonly int[] hashEnemyRun = { Animator.StringToHash("Base.Run0"), Animator.StringToHash("Base.New_Run_1"), Animator.StringToHash("Base.run_fast") };
        private readonly int[] hashAttack = { Animator.StringToHash("Base.Attack0"), Animator.StringToHash("Base.Attack1"), Animator.StringToHash("Base.Attack2") };
        private float[] AttackLenght;
        private readonly int hashEatIntro = Animator.StringToHash("Base.EatIntro");
        private float EatIntroLenght;
        private readonly int hashEat = Animator.StringToHash("Base.Eat");
        private readonly int hashFallDown = Animator.StringToHash("Base.FallDown");
        private float FallDownLenght;
        private readonly int hashCrawl = Animator.StringToHash("Base.Crawl");
        private readonly int hashDieCrawl = Animator.StringToHash("Base.DieCrawl");
        private float DieCrawlLenght;
        private Vector3 AttackLookPos;
        private GameObject AttackTarget;
        private AI_Agent AttackTargetAgent;
        private GameObject ChaseTarget;
        private RaycastHit ChaseHit;
        private AI_Agent ChaseTargetAgent;
        private RaycastHit Hit;
        private NavMeshPath ChasePath = new NavMeshPath();
        private Vector3 AgentPosition;
        private Vector3 TargetPosition;
        private NavMeshHit SampledTarget;
        public int LegsCount;
        public bool CanShootSecondLeg;
        private int CrawlHealth;
        private GameObject CrawlTarget;
        private GameObject EatTarget;
        private Vector3 EatLookPos;
        private int HitHealthCache;
        /// <summary>
        /// Countdown for SetTimer. Any value at or below -99 means "no pending event", and -100 is
        /// the idle value it starts at and returns to after firing.
        /// </summary>
        private float timer = -100f;

        public TimerEvent OnTimerEvent;
        /// <summary>
        /// Both start true and are never changed here. Check uses them to switch hearing and sight
        /// fields of view on and off.
        /// </summary>
        private bool DetectFOV = true;
        private bool DetectHear = true;
        /// <summary>
        /// Round-robin index into AITargets, so each frame checks only one potential target.
        /// </summary>
        private int DetectorPass;
        private float DetectorDistance;
        private Vector3 DetectorForward;
        private Vector3 DetectorOrigin;
        private Vector3 DetectorDirection;
        private RaycastHit DetectorHit;
        private Vector3 DetectorTargetPosition;
        private Vector3 DetectorAgentPosition;
        /// <summary>
        /// Patrol position in the waypoint list. WalkStart wraps it back to 0 when it runs past the
        /// end.
        /// </summary>
        private int WanderIterator;
        private bool UseWaypoints = true;
        private Transform WanderTarget;
        private Transform WanderLastTarget;
        private Quaternion WanderBaseRotation;
        private Quaternion WanderLookRotation;
        private bool WanderArrived;
        private float WanderT;

        /// <summary>
        /// Each missing component is logged, and the constructor then returns with go still unset
        /// and Init not run. Update skips such a unit and the register methods later treat its slot
        /// as free.
        /// </summary>
        public AIUnit(GameObject gameobject, Animator animator, NavMeshAgent navmeshagent, AI_Agent aiagent, AudioPlayer audioplayer)
        {
            if (gameobject == null)
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog("Unit has no object");
                return;
            }
            if (animator == null)
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog("Unit has no Animator");
                return;
            }
            if (navmeshagent == null)
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog("Unit has no NavMeshAgent");
                return;
            }
            if (aiagent == null)
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog("Unit has no AIAgent");
                return;
            }
            go = gameobject;
            anim = animator;
            agent = navmeshagent;
            aiAgent = aiagent;
            audio = audioplayer;
            Init();
        }

        /// <summary>
        /// Light entry holding only a GameObject. The AI fields stay empty, so it serves only as a
        /// target.
        /// </summary>
        public AIUnit(GameObject gameobject)
        {
            go = gameobject;
        }

        public AIDecisionDelegate AIDecision
        {
            get
            {
                return InternalAIDecision;
            }

            set
            {
                InternalAIDecision = value;
            }
        }

        private void DetectorAdd(AIActionDelegate detector)
        {
            Detectors.Add(detector);
        }

        private void DetectorsAdd(AIActionDelegate[] detectors)
        {
            Detectors.AddRange(detectors);
        }

        private void DetectorsClear()
        {
            Detectors.Clear();
        }

        /// <summary>
        /// Delegate inequality compares target and method. This keeps every DieDetector delegate
        /// bound to this unit and removes all other detectors.
        /// </summary>
        public void ClearDetectors()
        {
            Detectors.RemoveAll(delegate (AIActionDelegate query)
            {
                return query != new AIActionDelegate(DieDetector);
            });
        }

        /// <summary>
        /// Assigning a new action fires the current exit hook with the old action and then the
        /// enter hook with the new one. Both fire only when the underlying method actually changes,
        /// so re-assigning Chase while already chasing runs neither hook.
        /// </summary>
        public AIActionDelegate AIAction
        {
            get
            {
                return CurrentAIAction;
            }
            private set
            {
                // Exit runs before enter. A null value still fires exit but never enter.
                if (OnStateExit != null && CurrentAIAction != null && (value == null || CurrentAIAction.Method != value.Method))
                {
                    OnStateExit(CurrentAIAction);
                }
                if (OnStateEnter != null && value != null && (CurrentAIAction == null || CurrentAIAction.Method != value.Method))
                {
                    OnStateEnter(value);
                }
                CurrentAIAction = value;
            }
        }

        /// <summary>
        /// The order matters. The new enter hook is installed before the action changes, while the
        /// exit hook is replaced only afterwards. The exit that fires is therefore the outgoing
        /// state's: going from Chase to a timer runs ChaseExit and unsubscribes the target-change
        /// handler. Null hooks fall back to the empty generic ones.
        /// </summary>
        public void SetNewAIState(OnStateEnterDelegate OnEnterMethod, AIActionDelegate OnUpdateMethod, OnStateExitDelegate OnExitMethod)
        {
            OnStateEnter = (OnEnterMethod != null ? OnEnterMethod : new OnStateEnterDelegate(OnEnterGeneric));
            AIAction = OnUpdateMethod;
            OnStateExit = (OnExitMethod != null ? OnExitMethod : new OnStateExitDelegate(OnExitGeneric));
        }

        /// <summary>
        /// Starts a 0.1-second cross-fade and records the given length as the current animation
        /// length.
        /// </summary>
        public void CrossFade(int hash, float length, string name = "")
        {
            if (anim.isInitialized)
            {
                if (anim != null)
                {
                    anim.CrossFade(hash, 0.1f);
                }
                CurrentAnimationLenght = length;
            }
        }

        /// <summary>
        /// Picks a random variant and records its length when a length array is supplied. Run
        /// passes null, so the previous length stays.
        /// </summary>
        public void CrossFade(int[] hash, float[] length, string name = "")
        {
            if (anim.isInitialized)
            {
                int index = Utils.RandomRange(0, hash.Length - 1);
                if (anim != null)
                {
                    anim.CrossFade(hash[index], 0.1f);
                }
                if (length != null)
                {
                    CurrentAnimationLenght = length[index];
                }
            }
        }

        void OnEnterGeneric(AIActionDelegate action)
        {

        }

        void OnExitGeneric(AIActionDelegate action)
        {
        }

        /// <summary>
        /// Stops moving and plays one attack clip. It then arms a timer for that clip's length,
        /// whose callback queues SetAttack again, so attacks repeat one clip at a time. AttackEnter
        /// is called directly because SetTimer installs the Timer action with only generic hooks.
        /// </summary>
        public void SetAttack()
        {
            State = AIUnitState.Attack;
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            CrossFade(hashAttack, AttackLenght, "Attack");
            AttackEnter(null);
            SetTimer(CurrentAnimationLenght, AttackExit);
        }

        void AttackEnter(AIActionDelegate action)
        {
            DetectorsClear();
            // DieDetector comes last, so a death found in the same frame overrides the chase or
            // hit decisions queued before it.
            DetectorsAdd(new AIActionDelegate[] { AttackDetector, HitDetector, CrawlDetector, DieDetector });
            if (audio != null)
            {
                audio.PlayRandomRage();
            }
            // Fixes the target for the whole attack. A later change of CurrentTarget is not picked
            // up until the unit re-enters Attack.
            AttackTarget = aiAgent.CurrentTarget;
            if (AttackTarget != null)
            {
                AttackTargetAgent = aiAgent.CurrentTarget.GetComponent<AI_Agent>();
            }
        }

        void AttackExit()
        {
            // Each finished attack clip takes 10 health from the target fixed in AttackEnter.
            AttackTargetAgent.TakeDamage(10);
            AIDecision = SetAttack;
        }

        /// <summary>
        /// While the target lives, it queues a chase once the target leaves the tolerant range and
        /// keeps turning to face it. With AttackRange 2 and tolerance 1.5 the limit is 3 units,
        /// compared as 9 squared. A missing or dead target shuts the unit down and calls
        /// aiAgent.Init.
        /// </summary>
        void AttackDetector()
        {
            if (AttackTarget != null && AttackTargetAgent != null && AttackTargetAgent.Health > 0)
            {
                // There is no return after queuing the chase, so the turn below still runs this
                // frame.
                if (Vector3.SqrMagnitude(go.transform.position - AttackTarget.transform.position) > aiAgent.AttackRange * aiAgent.AttackRange * aiAgent.AttackRangeTolerance * aiAgent.AttackRangeTolerance)
                {
                    AIDecision = SetChase;
                }
                AttackLookPos = AttackTarget.transform.position - go.transform.position;
                AttackLookPos.y = 0f;
                if (AttackLookPos != Vector3.zero)
                {
                    // Turns only around the vertical axis because y was zeroed. The Slerp factor
                    // of deltaTime moves a fraction of the way each frame instead of snapping.
                    go.transform.rotation = Quaternion.Slerp(go.transform.rotation, Quaternion.LookRotation(AttackLookPos), Time.deltaTime);
                }
            }
            else
            {
                AIOff();
                aiAgent.Init();
            }
            return;
        }

        /// <summary>
        /// Chase always runs at speed 5, overriding the level-based speed set in Init. Its enter
        /// hook installs the detectors and subscribes to target changes. Its exit hook unsubscribes
        /// when the next state replaces the Chase action.
        /// </summary>
        public void SetChase()
        {
            State = AIUnitState.Chase;
            if (agent.isActiveAndEnabled)
            {
                agent.Resume();
            }
            agent.speed = 5f;
            CrossFade(hashEnemyRun, null, "Run");
            SetNewAIState(new OnStateEnterDelegate(ChaseEnter), new AIActionDelegate(Chase), new OnStateExitDelegate(ChaseExit));
        }

        void ChaseEnter(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                ChaseDetector,
                TargetDetector,
                HitDetector,
                CrawlDetector,
                DieDetector
            });
            if (audio != null)
            {
                audio.PlayRandomRage();
            }
            // Keeps ChaseTarget in step when aiAgent changes its target mid-chase. ChaseExit
            // removes the subscription.
            aiAgent.OnTargetChanged += SetChaseTarget;
            SetChaseTarget();
        }

        void Chase()
        {

            UpdateAgent();
        }

        void ChaseExit(AIActionDelegate action)
        {
            aiAgent.OnTargetChanged -= SetChaseTarget;
        }

        /// <summary>
        /// Re-targets the NavMesh agent at the ground under the chase target. It casts down 2 units
        /// against layer mask 1 (the Default layer), then snaps within 2 units to the NavMesh. If
        /// the target is airborne or off the Default layer, the old destination stays.
        /// </summary>
        void UpdateAgent()
        {
            if (ChaseTarget != null && agent.enabled && agent.isOnNavMesh && Physics.Raycast(ChaseTarget.transform.position, Vector3.down, out this.Hit, 2f, 1))
            {
                NavMesh.SamplePosition(this.Hit.point, out this.SampledTarget, 2f, NavMesh.AllAreas);
                agent.SetDestination(this.SampledTarget.position);
            }
        }

        void SetChaseTarget()
        {
            ChaseTarget = aiAgent.CurrentTarget;
            if (ChaseTarget != null)
            {
                ChaseTargetAgent = aiAgent.CurrentTarget.GetComponent<AI_Agent>();
            }
            UpdateAgent();
        }

        /// <summary>
        /// Gives up the chase or switches to attack. A missing or dead target resets the unit to
        /// idle through Init.
        /// </summary>
        void ChaseDetector()
        {
            if (ChaseTarget == null || ChaseTargetAgent == null || ChaseTargetAgent.Health <= 0)
            {
                AIOff();
                Init();
                return;
            }
            AgentPosition = go.transform.position;
            TargetPosition = ChaseTarget.transform.position;
            // If the downward ray misses, SampledTarget keeps the last sampled position and the
            // path test below uses it.
            if (Physics.Raycast(TargetPosition, Vector3.down, out this.Hit, 2f, 1))
            {
                NavMesh.SamplePosition(this.Hit.point, out this.SampledTarget, 2f, NavMesh.AllAreas);
            }
            agent.CalculatePath(this.SampledTarget.position, ChasePath);
            if (ChasePath.status != NavMeshPathStatus.PathComplete)
            {
                // 2025 is 45 squared. A target more than 45 units away with no complete path ends
                // the chase and despawns the unit.
                if (Vector3.SqrMagnitude(AgentPosition - TargetPosition) > 2025f)
                {
                    StopChase();
                    return;
                }
                // A height gap over 3 units, together with a blocked line from target to agent
                // that is not another enemy, also ends the chase when no complete path exists.
                if (Mathf.Abs(AgentPosition.y - TargetPosition.y) > 3f && Utils.Raycast(TargetPosition + Vector3.up, AgentPosition + Vector3.up, ref this.Hit) && !this.Hit.collider.CompareTag("Enemy"))
                {
                    StopChase();
                    return;
                }
            }
            // Within attack range a beacon target ends the lure and returns the unit to idle. A
            // real target is attacked only when a 2-unit ray from one unit above the agent hits a
            // tagged collider that is not an enemy. Untagged walls and fellow enemies in front
            // keep it chasing.
            if (ChaseTarget != null && agent.enabled && Vector3.SqrMagnitude(AgentPosition - TargetPosition) <= aiAgent.AttackRange * aiAgent.AttackRange)
            {
                if (ChaseTarget.CompareTag("Beacon"))
                {
                    AIOff();
                    Init();
                    return;
                }
                if (Physics.Raycast(AgentPosition + Vector3.up, TargetPosition - (AgentPosition + Vector3.up), out ChaseHit, 2f) && !ChaseHit.collider.CompareTag("Untagged") && !ChaseHit.collider.CompareTag("Enemy"))
                {
                    AIDecision = SetAttack;
                }
            }
        }

        /// <summary>
        /// Used when the target is unreachable. The unit is taken off AI and handed to the
        /// respawner for despawning.
        /// </summary>
        void StopChase()
        {
            AIOff();
            ChaseTarget = null;
            State = AIUnitState.None;
            Singleton<Dispather>.GetInstance().Respawner.Despawn((AI_Agent_Enemy)aiAgent);
        }

        /// <summary>
        /// Fires while exactly one leg remains. Other code sets LegsCount; Init resets it to 2.
        /// </summary>
        void CrawlDetector()
        {
            if (LegsCount == 1)
            {
                AIDecision = SetCrawlIntro;
            }
        }

        /// <summary>
        /// While crawling, any damage below the health recorded when the crawl began kills the
        /// unit, as does coming within attack range of its destination. With CrawlHealth 40, a hit
        /// to 39 triggers SetDie.
        /// </summary>
        void CrawlDieDetector()
        {
            if (aiAgent.Health < CrawlHealth || (agent.enabled && agent.isOnNavMesh && agent.remainingDistance <= aiAgent.AttackRange))
            {
                AIDecision = SetDie;
            }
        }

        void CrawlEnter(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                DieDetector,
                CrawlDieDetector
            });
        }

        void Crawl()
        {
            if (agent.enabled && CrawlTarget != null)
            {
                agent.destination = CrawlTarget.transform.position;
            }
        }

        /// <summary>
        /// SetNull runs the outgoing state's exit hook, unsubscribing the chase handler for
        /// example, before the fall-down clip plays. The Crawl state set here is what later makes
        /// SetDie pick the crawl death.
        /// </summary>
        void SetCrawlIntro()
        {
            SetNull();
            State = AIUnitState.Crawl;
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            CrossFade(hashFallDown, FallDownLenght, "FallDown");
            CrawlEnter(null);
            // Fall runs once the fall-down clip ends.
            SetTimer(FallDownLenght, new TimerEvent(Fall));
        }

        /// <summary>
        /// Records the health at the start of the crawl for CrawlDieDetector and starts the looping
        /// crawl clip. The -1 length is not used as a timer. The crawl movement itself starts next
        /// frame through SetCrawl.
        /// </summary>
        void Fall()
        {
            CanShootSecondLeg = true;
            CrawlHealth = aiAgent.Health;
            CrossFade(hashCrawl, -1f, "Crawl");
            AIDecision = SetCrawl;
        }

        /// <summary>
        /// Moves at 0.5 with Crawl as the action. The detectors installed by CrawlEnter stay
        /// because the hooks here are generic.
        /// </summary>
        void SetCrawl()
        {
            if (agent.isActiveAndEnabled)
            {
                agent.Resume();
            }
            // Crawl only steers while CrawlTarget is set. SetCrawlTarget is the only place in this
            // class that assigns it.
            agent.speed = 0.5f;
            SetCrawlTarget();
            SetNewAIState(null, new AIActionDelegate(Crawl), null);
        }

        void SetCrawlTarget()
        {
            CrawlTarget = aiAgent.CurrentTarget;
            if (agent.enabled && agent.isOnNavMesh && CrawlTarget != null)
            {
                agent.SetDestination(CrawlTarget.transform.position);
            }
        }

        void DieDetector()
        {
            if (aiAgent.Health <= 0)
            {
                AIDecision = SetDie;
            }
        }

        /// <summary>
        /// State is still Crawl from SetCrawlIntro onward, so a unit that fell uses the crawl death
        /// clip.
        /// </summary>
        void SetDie()
        {
            if (State != AIUnitState.Crawl)
            {
                SetDieNormal();
                return;
            }
            SetDieCrawl();
        }

        /// <summary>
        /// Clears the detectors and the AI before handing over to aiAgent.Die. After that, Update
        /// runs nothing for this unit until Init installs a new state.
        /// </summary>
        void SetDieNormal()
        {
            State = AIUnitState.Dead;
            if (audio != null)
            {
                audio.PlayRandomDeath();
            }
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            CrossFade(hashDie, DeathLenght, "Die");
            Detectors.Clear();
            AIOff();
            aiAgent.Die();
        }

        void SetDieCrawl()
        {
            State = AIUnitState.Dead;
            if (audio != null)
            {
                audio.PlayRandomDeath();
            }
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            CrossFade(hashDieCrawl, DieCrawlLenght, "DieCrawl");
            Detectors.Clear();
            AIOff();
            aiAgent.Die();
        }

        /// <summary>
        /// SetNull first so the previous state's exit hook runs. The intro clip then plays under a
        /// timer, and EatStart switches to the looping eat action. The agent is not stopped here.
        /// </summary>
        public void SetEat()
        {
            SetNull();
            State = AIUnitState.Eat;


            CrossFade(hashEatIntro, EatIntroLenght, "EatIntro");
            EatIntro(null);
            SetTimer(EatIntroLenght, new TimerEvent(EatStart));
        }

        void EatIntro(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                TargetDetector,
                HitDetector,
                CrawlDetector,
                DieDetector
            });
        }

        /// <summary>
        /// Reads the food target from aiAgent when eating starts, not when SetEat is called.
        /// </summary>
        void EatStart()
        {
            EatTarget = aiAgent.EatTarget;
            CrossFade(hashEat, -1f, "Eat");
            SetNewAIState(null, new AIActionDelegate(Eat), null);
        }

        /// <summary>
        /// Each frame it turns toward the food on the horizontal plane and steers to it. Nothing
        /// happens once the positions match on that plane.
        /// </summary>
        void Eat()
        {
            EatLookPos = EatTarget.transform.position - go.transform.position;
            EatLookPos.y = 0f;
            if (EatLookPos.magnitude > 0f)
            {
                go.transform.rotation = Quaternion.Slerp(go.transform.rotation, Quaternion.LookRotation(EatLookPos), Time.deltaTime);
                agent.SetDestination(EatTarget.transform.position);
            }
        }

        /// <summary>
        /// Compares health with the value cached on the previous call. After Init the cache is 0,
        /// so the first call only records, say, 100. A later reading of 80 queues SetHit.
        /// </summary>
        void HitDetector()
        {
            if (aiAgent.Health < HitHealthCache)
            {
                AIDecision = SetHit;
                HitHealthCache = aiAgent.Health;
                return;
            }
            HitHealthCache = aiAgent.Health;
        }

        /// <summary>
        /// Plays a hit-reaction clip with the agent stopped, then returns to chasing when the clip
        /// ends.
        /// </summary>
        public void SetHit()
        {
            State = AIUnitState.Damage;
            if (audio != null)
            {
                audio.PlayRandomShot();
            }
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            CrossFade(hashHit, HitLenght, "Hit");
            HitEnter(null);
            SetTimer(CurrentAnimationLenght, new TimerEvent(HitExit));
        }

        /// <summary>
        /// Only crawl and death are watched during the flinch, so more hits while it plays do not
        /// restart it.
        /// </summary>
        void HitEnter(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                CrawlDetector,
                DieDetector
            });
        }

        /// <summary>
        /// Refreshes the cache so that damage taken during the flinch does not trigger another hit
        /// on the next frame.
        /// </summary>
        void HitExit()
        {
            HitHealthCache = aiAgent.Health;
            AIDecision = SetChase;
        }

        /// <summary>
        /// Enemies idle for a random 3 to 5 seconds. Neutral units idle for the length of their
        /// thinking clip. Either way the timer queues SetWalk.
        /// </summary>
        public void SetIdle()
        {
            State = AIUnitState.Idle;
            IdleStart(null);
            if (audio != null)
            {
                audio.PlayRandomIdle();
            }
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                CrossFade(hashIdleEnemy, IdleEnemyLenght, "Idle");
            }
            else
            {
                CrossFade(hashIdleNeutral, IdleNeutralLenght, "Idle");
            }
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.Stop();
            }
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                SetTimer(UnityEngine.Random.Range(3f, 5f), new TimerEvent(IdleEnd));
                return;
            }
            SetTimer(CurrentAnimationLenght, new TimerEvent(IdleEnd));
        }

        void IdleStart(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                TargetDetector,
                HitDetector,
                CrawlDetector,
                DieDetector
            });
        }

        void IdleEnd()
        {
            AIDecision = SetWalk;
        }

        /// <summary>
        /// Resets the unit for a new life. It caches clip lengths, sizes and speeds the agent, and
        /// clears per-life fields, then starts arena chase or idle. It does nothing until the
        /// Animator, agent and AI_Agent are all present.
        /// </summary>
        public void Init()
        {
            if (anim == null || agent == null || aiAgent == null)
            {
                return;
            }
            AIOff();
            // Clips are read only once per unit, so controller changes after the first Init are
            // not seen.
            if (AllClips.Count <= 0)
            {
                AllClips.AddRange(anim.runtimeAnimatorController.animationClips);
            }
            // Each length array is built only while it is null, so later Inits keep the first
            // lengths. Each name must match a clip in the controller.
            IdleEnemyLenght = (IdleEnemyLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Idle0";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Idle1";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Idle2";
                }).length
            });
            IdleNeutralLenght = (IdleNeutralLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "IdleThinking";
                }).length
            });
            WalkEnemyLenght = (WalkEnemyLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Walk0";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Walk1";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Walk2";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Walk3";
                }).length
            });
            WalkNeutralLenght = (WalkNeutralLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Walk4";
                }).length
            });
            HitLenght = (HitLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "HitL";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "HitR";
                }).length
            });
            DeathLenght = (DeathLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Death0";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Death1";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Death2";
                }).length
            });
            AttackLenght = (AttackLenght ?? new float[]
            {
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Attack0";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Attack1";
                }).length,
                AllClips.Find(delegate (AnimationClip query)
                {
                    return query.name == "Attack2";
                }).length
            });
            // Unlike the other lengths, this one is looked up again on every Init.
            FallDownLenght = AllClips.Find(delegate (AnimationClip query)
            {
                return query.name == "FallDown";
            }).length;
            // These lengths are cached by value, so a length of zero counts as unset and is looked
            // up again.
            EatIntroLenght = ((Mathf.Abs(EatIntroLenght) <= Mathf.Epsilon) ? AllClips.Find(delegate (AnimationClip query)
            {
                return query.name == "EatIntro";
            }).length : EatIntroLenght);
            DieCrawlLenght = ((Mathf.Abs(DieCrawlLenght) <= Mathf.Epsilon) ? AllClips.Find(delegate (AnimationClip query)
            {
                return query.name == "DieCrawl";
            }).length : DieCrawlLenght);
            agent.angularSpeed = 720f;
            // Base speed 5 plus the player's level from StatisticsManager divided by 3; level 6
            // gives speed 7. Chase and walk set their own fixed speeds later.
            agent.speed = 5f + Singleton<StatisticsManager>.GetInstance().GetLevelByXP(Singleton<StatisticsManager>.GetInstance().XP) / 3f;
            // Divides by the x scale so the world-space size stays about 0.3 by 1.5. A unit scaled
            // by 2 gets a local radius of 0.15.
            agent.radius = 0.3f / agent.transform.localScale.x;
            agent.height = 1.5f / agent.transform.localScale.x;
            LegsCount = 2;
            CanShootSecondLeg = false;
            AttackTarget = null;
            AttackTargetAgent = null;
            AttackLookPos = Vector3.zero;
            HitHealthCache = 0;
            WanderTarget = null;
            WanderLastTarget = null;
            WanderIterator = 0;
            ChaseTarget = null;
            CrawlTarget = null;
            CrawlHealth = 0;
            EatTarget = null;
            EatLookPos = Vector3.zero;
            DetectorPass = 0;
            DetectorDistance = 0f;
            DetectorForward = Vector3.zero;
            DetectorOrigin = Vector3.zero;
            DetectorDirection = Vector3.zero;
            DetectorTargetPosition = Vector3.zero;
            DetectorAgentPosition = Vector3.zero;
            // Arena units skip idle and chase the camera right away.
            if (aiAgent.ArenaMode)
            {
                Arena();
                return;
            }
            SetIdle();
        }

        void Arena()
        {
            if (!(aiAgent).gameObject.activeInHierarchy)
            {
                return;
            }
            if (aiAgent == null || Camera.main == null || Camera.main.gameObject == null)
            {
                return;
            }
            aiAgent.CurrentTarget = Camera.main.gameObject;
            SetChase();
        }

        /// <summary>
        /// Sets the Timer action, so any per-frame action of the state is replaced while the
        /// countdown runs. The enter and exit hooks become the generic ones, and the detectors
        /// stay.
        /// </summary>
        public void SetTimer(float timervalue, TimerEvent OnTimer)
        {
            timer = timervalue;
            OnTimerEvent = OnTimer;
            SetNewAIState(null, new AIActionDelegate(Timer), null);
        }

        /// <summary>
        /// Fires the callback once when the countdown crosses zero, then parks the timer at -100.
        /// SetTimer(4) fires after about 4 seconds of frames. Further frames take it below -100,
        /// which stays out of the firing window.
        /// </summary>
        void Timer()
        {
            timer -= Time.deltaTime;
            if (timer < 0f && timer > -99f)
            {
                timer = -100f;
                OnTimerEvent();
            }
        }

        /// <summary>
        /// Unlike SetNull, this clears both hooks before the transition, so the outgoing state's
        /// exit hook does not run; the chase's target handler, which ChaseExit would drop, is
        /// dropped here. It also empties the detector list.
        /// </summary>
        public void AIOff()
        {
            aiAgent.OnTargetChanged -= SetChaseTarget;
            Detectors.Clear();
            OnStateEnter = null;
            OnStateExit = null;
            SetNewAIState(null, null, null);
        }

        /// <summary>
        /// Drops the current action while keeping the detectors and the current exit hook, which
        /// runs during the switch.
        /// </summary>
        public void SetNull()
        {
            SetNewAIState(null, null, null);
        }

        /// <summary>
        /// Looks for prey only while the unit has no target or only a beacon. Neutral units never
        /// look. Each call checks one entry of AITargets and then advances the round-robin index.
        /// </summary>
        void TargetDetector()
        {
            if (aiAgent.CurrentTarget == null || aiAgent.CurrentTarget.CompareTag("Beacon"))
            {
                if (aiAgent.AIType != AI_Agent._AI_Type.Neutral_AI)
                {
                    if (Singleton<NewAI>.GetInstance().AITargets.Count == 0 || Singleton<NewAI>.GetInstance().AIEnemies.Count == 0)
                    {
                        return;
                    }
                    DetectorAgentPosition = go.transform.position;
                    DetectorForward = go.transform.forward;
                    GetTargetPosition();
                    Check();
                    DetectorPass++;
                }
            }
        }

        /// <summary>
        /// Uses squared distance against each field's range. Hearing fields ignore direction. Sight
        /// fields accept a target whose yaw from forward lies within half the field's angle on
        /// either side. A 120° field gives a half-angle of 60, so yaws of 30 or 330 pass and 90
        /// fails. Found can run once for every matching field.
        /// </summary>
        void Check()
        {
            for (int i = 0; i < aiAgent.FieldsOfView.Length; i++)
            {
                DetectorDistance = Vector3.SqrMagnitude(DetectorTargetPosition - DetectorAgentPosition);
                if (DetectorDistance < aiAgent.FieldsOfView[i].Distance * aiAgent.FieldsOfView[i].Distance)
                {
                    if (aiAgent.FieldsOfView[i].isHear && DetectHear)
                    {
                        Found();
                    }
                    if (!aiAgent.FieldsOfView[i].isHear && DetectFOV)
                    {
                        // The yaw of FromToRotation is in the 0 to 360 range, so targets to the
                        // left show up as values near 360.
                        var angle = Mathf.Abs(Quaternion.FromToRotation(DetectorForward, (DetectorTargetPosition - DetectorAgentPosition)).eulerAngles.y);
                        float halfAngle = aiAgent.FieldsOfView[i].Angle / 2;
                        if (angle < halfAngle || angle > 360 - halfAngle)
                        {
                            Found();
                        }
                    }
                }
            }
        }

        void GetTargetPosition()
        {
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                GetTargetFromArray(ref Singleton<NewAI>.GetInstance().AITargets);
            }
        }

        /// <summary>
        /// Wraps DetectorPass back to 0 when it passes the end, so removing targets cannot push it
        /// out of range here.
        /// </summary>
        void GetTargetFromArray(ref List<AIUnit> Array)
        {
            if (DetectorPass >= Array.Count)
            {
                DetectorPass = 0;
            }
            if (Array.Count > 0)
            {
                DetectorTargetPosition = Array[DetectorPass].go.transform.position;
            }
        }

        /// <summary>
        /// Line-of-sight check from 2.5 units above the agent, up to 20 units out. A first hit on
        /// an untagged collider, or for enemies on another Enemy, means the view is blocked. No hit
        /// within 20 units counts as a clear view.
        /// </summary>
        void Found()
        {
            DetectorOrigin = DetectorAgentPosition + Vector3.up * 2.5f;
            DetectorDirection = Vector3.Normalize(DetectorTargetPosition - DetectorOrigin);
            if (Physics.Raycast(DetectorOrigin, DetectorDirection, out DetectorHit, 20f) && (DetectorHit.collider.CompareTag("Untagged") || (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI && DetectorHit.collider.CompareTag("Enemy"))))
            {
                return;
            }
            // Takes the current round-robin target only while the unit has no target or only a
            // beacon.
            if (aiAgent.CurrentTarget == null || aiAgent.CurrentTarget.CompareTag("Beacon"))
            {
                if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI && Singleton<NewAI>.GetInstance().AITargets.Count > DetectorPass)
                {
                    aiAgent.CurrentTarget = Singleton<NewAI>.GetInstance().AITargets[DetectorPass].go;
                }
            }
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                AIDecision = SetChase;
            }
        }

        /// <summary>
        /// Without waypoints the unit wanders randomly for 3 to 5 seconds and then idles. With
        /// waypoints no timer is set, and WanderDetector queues idle on arrival.
        /// </summary>
        public void SetWalk()
        {
            State = AIUnitState.Walk;
            UseWaypoints = true;
            if (agent.isActiveAndEnabled)
            {
                agent.Resume();
            }
            if (aiAgent.Waypoints == null || aiAgent.Waypoints.Count == 0)
            {
                WalkStart(null);
                SetTimer(UnityEngine.Random.Range(3f, 5f), new TimerEvent(WalkEnd));
                return;
            }
            WalkStart(null);
        }

        /// <summary>
        /// Walks to an outside point such as a beacon at speed 1. State is set to Walk first
        /// because Wander ignores targets in any other state.
        /// </summary>
        public void WanderTo(Vector3 Destination)
        {
            State = AIUnitState.Walk;
            UseWaypoints = true;
            if (agent.isActiveAndEnabled)
            {
                agent.Resume();
            }
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                WanderDetector,
                TargetDetector,
                HitDetector,
                CrawlDetector,
                DieDetector
            });  
            Wander(Destination);
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                CrossFade(hashEnemyWalk, WalkEnemyLenght, "Walk");
                agent.speed = 1f;
                return;
            }
            CrossFade(hashNeutralWalk, WalkNeutralLenght, "Walk");
            agent.speed = 1f;
        }

        /// <summary>
        /// Picks a point up to 3 units away on each horizontal axis from the current position.
        /// </summary>
        void Wander()
        {
            Wander(go.transform.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range(-3f, 3f)));
        }

        /// <summary>
        /// Plays an idle sound on every new destination. The destination is only set while the
        /// agent is on the NavMesh.
        /// </summary>
        void Wander(Vector3 Target)
        {
            if (State != AIUnitState.Walk)
            {
                return;
            }
            if (audio != null)
            {
                audio.PlayRandomIdle();
            }
            if (agent.enabled && agent.isOnNavMesh)
            {
                agent.SetDestination(Target);
            }
        }

        /// <summary>
        /// Installs the walk detectors and then picks a destination, either a random nearby point
        /// or a waypoint. Enemies walk at 0.5 and neutral units at 1.
        /// </summary>
        void WalkStart(AIActionDelegate action)
        {
            DetectorsClear();
            DetectorsAdd(new AIActionDelegate[]
            {
                WanderDetector,
                TargetDetector,
                HitDetector,
                CrawlDetector,
                DieDetector
            });
            if (aiAgent.Waypoints == null || aiAgent.Waypoints.Count == 0)
            {
                Wander();
            }
            else
            {
                if (aiAgent.Patrol && WanderIterator >= aiAgent.Waypoints.Count)
                {
                    WanderIterator = 0;
                }
                // The loop assigns the target and the last target the same waypoint, so every
                // later call has to pick a different one. In patrol mode that pick comes from the
                // advanced iterator; otherwise it is random.
                while (WanderTarget == null || WanderTarget == WanderLastTarget)
                {
                    WanderTarget = aiAgent.Waypoints[aiAgent.Patrol ? WanderIterator : Utils.RandomRange(0, aiAgent.Waypoints.Count - 1)];
                }
                WanderLastTarget = WanderTarget;
                Wander(WanderTarget.position);
            }
            if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
            {
                CrossFade(hashEnemyWalk, WalkEnemyLenght, "Walk");
                agent.speed = 0.5f;
                return;
            }
            CrossFade(hashNeutralWalk, WalkNeutralLenght, "Walk");
            agent.speed = 1f;
        }

        void WalkEnd()
        {
            AIDecision = SetIdle;
        }

        /// <summary>
        /// Without waypoints, or when waypoints are off, the unit picks a new random point once it
        /// is within 1 unit of its destination. With waypoints, losing the path marks arrival. The
        /// unit then turns toward the waypoint's forward direction over about one second and queues
        /// idle; a unit sent by WanderTo before it has walked to any waypoint keeps its facing.
        /// </summary>
        void WanderDetector()
        {
            if (aiAgent.Waypoints == null || aiAgent.Waypoints.Count == 0 || !UseWaypoints)
            {
                if (agent.enabled && agent.isOnNavMesh && agent.remainingDistance > 0f && agent.remainingDistance < 1f)
                {
                    Wander();
                    return;
                }
            }
            else
            {
                if (agent.enabled && agent.isOnNavMesh && !agent.hasPath)
                {
                    WanderBaseRotation = go.transform.rotation;
                    WanderLookRotation = WanderTarget != null ? Quaternion.LookRotation(WanderTarget.forward) : WanderBaseRotation;
                    WanderArrived = true;
                }
                if (WanderArrived)
                {
                    // WanderT grows by deltaTime each frame, so the turn takes about one second of
                    // frames before the unit idles.
                    if (WanderT < 1f)
                    {
                        go.transform.rotation = Quaternion.Slerp(WanderBaseRotation, WanderLookRotation, WanderT);
                        WanderT += Time.deltaTime;
                        return;
                    }
                    // A single waypoint is used once; clearing it makes later walks wander
                    // randomly.
                    if (aiAgent.Waypoints.Count == 1)
                    {
                        aiAgent.Waypoints.Clear();
                    }
                    if (aiAgent.Patrol)
                    {
                        WanderIterator++;
                    }
                    WanderT = 0f;
                    WanderArrived = false;
                    AIDecision = SetIdle;
                }
            }
        }
    }
}
