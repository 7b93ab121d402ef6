/*
 * Drives zombie and neutral behaviour frame by frame. Each test builds characters, a player and
 * spawn points from scratch, spawns through the Dispather respawner, steps the world and checks
 * NewAI unit states, health, statistics and pooling. The static constructor registers one enemy
 * prefab and one effect prefab under Resources before the pools first load. The instance
 * constructor swaps those pools for ones built from objects of the current test, and adds a ground
 * box. Player registers the target the AI sees, Spawn returns a point's newest zombie, and
 * FramesUntil waits for a condition with a cap.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Smooth.Pools;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Every test character gets one one-second clip for each name here.
    /// </summary>
    static readonly string[] ClipNames = { "Idle0", "Idle1", "Idle2", "IdleThinking", "Walk0", "Walk1", "Walk2", "Walk3", "Walk4",
        "HitL", "HitR", "Death0", "Death1", "Death2", "Attack0", "Attack1", "Attack2", "Run0", "New_Run_1", "run_fast",
        "EatIntro", "Eat", "FallDown", "Crawl", "DieCrawl" };

    // The pools load once per process from Resources; this loads them with the prefabs the game's
    // Resources folder holds, and each test then refills them from its own world (Engine.Reset
    // destroys pooled objects).
    static EnemyTests()
    {
        // The Single asserts check that loading found exactly one enemy prefab and one effect
        // prefab from these registrations.
        Resources.Register("New2_fat/Zombie_Doctor", ZombiePrefab());
        Resources.Register("Effects/Blood_2_1", new GameObject("Blood_2_1"));
        Assert.Single(Pools.Enemies.EnemyPools);
        Assert.Single(Pools.Effects.EffectPools);
    }

    readonly GameObject prefab;

    public EnemyTests()
    {
        // Built for each test, so the pool factories below clone an object that belongs to this
        // test's world.
        prefab = ZombiePrefab();
        GameObject fx = new GameObject("Blood_2_1");
        fx.SetActive(false);
        // Slot 0 is replaced in place, so code reading EnemyPools[0] gets a pool whose factory
        // clones this test's prefab and whose reset is the game's own ResetEnemy.
        Pools.Enemies.EnemyPools[0] = new Pool<GameObject>(() => Pools.Enemies.CreateEnemy(prefab), Pools.Enemies.ResetEnemy, 0, "Zombie_Doctor");
        Pools.Effects.EffectPools[0] = new Pool<GameObject>(() => Pools.Effects.CreateEffect(fx, 1f), Pools.Effects.ResetEffect, 0, "Blood_2_1");
        // A box centred half a unit down and one unit tall has its top face at y = 0, under every
        // spawn point.
        BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.center = Vector3.down * 0.5f;
        ground.size = new Vector3(500, 1, 500);
    }

    static GameObject Child(GameObject parent, string name, Vector3 local)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = local;
        return go;
    }

    // A character as its prefab holds it: animator with the clips NewAI looks up, agent, capsule,
    // a hip bone and two skinned renderers.
    static GameObject Character(string name)
    {
        // Created inactive so it can serve as a pooled template; tests that use a character
        // directly add their agent first and then switch it on.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(ClipNames.Select(n => new AnimationClip(n, 1f)).ToArray());
        go.AddComponent<NavMeshAgent>();
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = Vector3.up;
        capsule.radius = 0.3f;
        // The hips child one unit up is the root bone that both renderers share.
        GameObject hips = Child(go, "Hips", Vector3.up);
        foreach (string part in new[] { "Body", "Head" })
        {
            SkinnedMeshRenderer r = Child(go, part, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
            r.rootBone = hips.transform;
            r.sharedMaterial = new Material((Shader)null);
        }
        return go;
    }

    static GameObject ZombiePrefab()
    {
        GameObject go = Character("Zombie_Doctor");
        AI_Agent_Enemy agent = go.AddComponent<AI_Agent_Enemy>();
        // Tests place the player 10 units ahead when the zombie should notice it, and 100 units
        // away when it should stay idle.
        agent.FieldsOfView = new[] { new AI_Agent.FieldOfView { Distance = 20, Angle = 120 } };
        agent.FireSparks = new PhysicMaterial("Blood");
        go.AddComponent<AudioPlayer>().Idle = new[] { new AudioClip() };
        go.AddComponent<CharacterShadows>().Shadow = Child(go, "Shadow", Vector3.zero);
        Child(go, "Radar", Vector3.zero).AddComponent<RadarMark>().gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        // Zone heights run from the head at 1.7 down to the leg at 0.4, inside a capsule centred
        // one unit up; only the arm and leg get a ShootOffEffect.
        Zone<Zombie_Head>(go, new Vector3(0, 1.7f, 0));
        Zone<Zombie_Body>(go, new Vector3(0, 1.2f, 0));
        Zone<Zombie_Arm>(go, new Vector3(0.4f, 1.2f, 0)).ShootOffEffect = new PhysicMaterial("Blood");
        Zone<Zombie_Pelvis>(go, new Vector3(0, 0.8f, 0));
        Zone<Zombie_Leg>(go, new Vector3(0, 0.4f, 0)).ShootOffEffect = new PhysicMaterial("Blood");
        return go;
    }

    static T Zone<T>(GameObject zombie, Vector3 local) where T : Zombie_Damager
    {
        GameObject go = Child(zombie, typeof(T).Name, local);
        go.tag = "Enemy";
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        // The component is returned so callers can set zone-specific fields such as
        // ShootOffEffect.
        return go.AddComponent<T>();
    }

    // The player as the AI sees it: the main camera, registered as the human target, holding an
    // Agent_Human (disabled: only its health and weapon are read) with a weapon of the given class.
    static Agent_Human Player(Vector3 position, Weapon.WeaponClassType weapon = Weapon.WeaponClassType.Pistol)
    {
        GameObject go = new GameObject("Player");
        // The tag and the Camera make this object the main camera; RegisterHuman runs last, so
        // NewAI receives the fully built object as its target.
        go.tag = "MainCamera";
        go.transform.position = position;
        go.AddComponent<Camera>();
        go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
        Agent_Human human = go.AddComponent<Agent_Human>();
        human.enabled = false;
        GameObject gun = new GameObject("Gun");
        gun.SetActive(false);
        human.CurrentWeapon = gun.AddComponent<Weapon>();
        human.CurrentWeapon.WeaponClass = weapon;
        Singleton<NewAI>.GetInstance().RegisterHuman(go);
        return human;
    }

    static SpawnPoint Point(Vector3 position)
    {
        GameObject go = new GameObject("Point");
        go.transform.position = position;
        return go.AddComponent<SpawnPoint>();
    }

    static AI_Agent_Enemy Spawn(SpawnPoint point)
    {
        // Taking the last entry of Spawned relies on the respawner appending each new zombie to
        // the point's list.
        Singleton<Dispather>.GetInstance().Respawner.Spawn(point, "Doctor");
        return point.Spawned.Last();
    }

    static NewAI.AIUnitState State(AI_Agent_Enemy zombie) => zombie.GetUnit().State;

    static void FramesUntil(Func<bool> done, int max = 300)
    {
        // done is checked before each step, so at most max frames run (300 frames is ten seconds
        // at 1/30 s); the final assert fails the test if the condition never held.
        for (int i = 0; i < max && !done(); i++) Frames(1);
        Assert.True(done());
    }

    [Fact]
    public void ZombieSeesThePlayerChasesAttacksFlinchesAndDiesCountingTheKill()
    {
        // The player stands at head height, 10 units along z from a zombie at the origin.
        Agent_Human player = Player(new Vector3(0, 1.5f, 10));
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        // Two frames are expected to be enough for the zombie to notice the player, start the
        // chase and move toward positive z.
        Frames(2);
        Assert.Equal(NewAI.AIUnitState.Chase, State(zombie));
        Assert.Same(player.gameObject, zombie.CurrentTarget);
        Assert.True(zombie.transform.position.z > 0f);
        FramesUntil(() => State(zombie) == NewAI.AIUnitState.Attack);
        // The zombie is expected to stop between 0.3 and 1.5 units short of the player at z 10.
        Assert.InRange(zombie.transform.position.z, 8.5f, 9.7f);
        // 1.5 s at 30 frames a second is 45 frames; the test expects exactly one bite in that
        // time, leaving the player at 90 health.
        Engine.Run(1.5f, 1f / 30f);
        Assert.Equal(90, player.Health);
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().Bites);
        // 5 damage only puts the zombie into Damage; the 20 that follows is expected to kill it.
        zombie.TakeDamage(5);
        Frames(1);
        Assert.Equal(NewAI.AIUnitState.Damage, State(zombie));
        zombie.TakeDamage(20);
        Frames(1);
        Assert.Equal(NewAI.AIUnitState.Dead, State(zombie));
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().Kills);
        // After death every collider in the zombie's hierarchy, hit zones included, must be
        // disabled.
        Assert.DoesNotContain(zombie.GetComponentsInChildren<Collider>(), c => c.enabled);
        // Two more seconds let the body finish; it is then expected to be inactive and to be the
        // next object the pool lends.
        Engine.Run(2f, 1f / 30f);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Same(zombie.gameObject, Pools.Enemies.EnemyPools[0].Borrow());
    }

    // Pooled zombies and NewAI outlive the level, so playing it again spawns them after the new player.
    [Fact]
    public void LevelPlayedAgainSpawnsZombiesThatChaseTheNewPlayer()
    {
        Player(new Vector3(0, 1.5f, 10));
        AI_Agent_Enemy first = Spawn(Point(Vector3.zero));
        Frames(2);
        // The first zombie goes back to the pool before the level changes.
        Singleton<Dispather>.GetInstance().Respawner.Despawn(first);
        // Keeps the prefab that the pool factory clones alive across the scene load.
        UnityEngine.Object.DontDestroyOnLoad(prefab);
        Singleton<Levels_Manager>.GetInstance().LoadLevel("Level_1");
        // The new player is registered after the load and at a different position.
        Agent_Human player = Player(new Vector3(2, 1.5f, 10));
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        Frames(2);
        // The pooled zombie is reused, yet it must target the newly registered player.
        Assert.Same(first, zombie);
        Assert.Equal(NewAI.AIUnitState.Chase, State(zombie));
        Assert.Same(player.gameObject, zombie.CurrentTarget);
    }

    [Fact]
    public void ShotOffLegMakesTheZombieCrawlAfterThePlayer()
    {
        // The player is 15 units away and holds a Mashinegun-class weapon.
        Player(new Vector3(0, 1.5f, 15), Weapon.WeaponClassType.Mashinegun);
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        Frames(2);
        Zombie_Leg leg = zombie.GetComponentInChildren<Zombie_Leg>();
        // One hit is expected to shoot the leg off: health 19, one leg left, the leg scaled to
        // almost nothing, and one leg shot counted.
        leg.Hit(2);
        Assert.Equal(19, zombie.Health);
        Assert.Equal(1, zombie.GetUnit().LegsCount);
        Assert.True(leg.transform.localScale.x < 0.001f);
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().LegShots);
        // Checking every Transform named Blood* proves that exactly one effect instance was
        // borrowed.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Blood"));
        Frames(1);
        // The unit switches to Crawl on the next frame, not during Hit.
        Assert.Equal(NewAI.AIUnitState.Crawl, State(zombie));
        // The first 1.2 s are taken up by the fall, so sampling the position here makes the next
        // second measure crawling only.
        Engine.Run(1.2f, 1f / 30f);
        Vector3 fallen = zombie.transform.position;
        Engine.Run(1f, 1f / 30f);
        Assert.Equal(0.5f, zombie.GetComponent<NavMeshAgent>().speed);
        // At a crawl speed of 0.5, one second should move the zombie about 0.5 toward the player
        // along z; the range allows 0.1 either way.
        Assert.InRange(zombie.transform.position.z - fallen.z, 0.4f, 0.6f);
        // Another hit on the shot-off leg is expected to kill, but as with Crawl, Dead only shows
        // on the following frame.
        leg.Hit(1);
        Assert.Equal(NewAI.AIUnitState.Crawl, State(zombie));
        Frames(1);
        Assert.Equal(NewAI.AIUnitState.Dead, State(zombie));
    }

    [Fact]
    public void HeadHitKillsAndArmHitOnlyHurts()
    {
        // The player is 30 units away and holds a Shotgun-class weapon.
        Player(new Vector3(0, 1.5f, 30), Weapon.WeaponClassType.Shotgun);
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        Frames(2);
        // An arm hit only hurts, leaving 21 health, while one head hit takes the zombie to 0; each
        // zone counts its own statistic, and the kill is counted once.
        zombie.GetComponentInChildren<Zombie_Arm>().Hit(4);
        Assert.Equal(21, zombie.Health);
        zombie.GetComponentInChildren<Zombie_Head>().Hit(1);
        Assert.Equal(0, zombie.Health);
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().HeadShots);
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().ArmShots);
        Assert.Equal(1, Singleton<StatisticsManager>.GetInstance().Kills);
    }

    [Fact]
    public void PlayerEnteringAnAreaSpawnsZombiesAroundItAndLeavingDespawnsThem()
    {
        Player(new Vector3(0, 1.5f, 100));
        SpawnPoint[] points = new SpawnPoint[3];
        for (int i = 0; i < 3; i++)
            points[i] = Point(new Vector3(i * 20, 0, 0));
        SpawnArea[] areas = Areas(3);
        // One frame runs before any trigger arrives.
        Frames(1);
        GameObject body = new GameObject("PlayerBody");
        body.tag = "Player";
        // OnTriggerEnter is sent by hand with a collider tagged Player, as the game's trigger
        // would call it.
        areas[0].SendMessage("OnTriggerEnter", body.AddComponent<CapsuleCollider>());
        // Spawning is spread over frames, so six frames pass before the checks.
        Frames(6);
        // Entering area 0 is expected to spawn only at the point of its neighbour, area 1: nothing
        // spawns in the entered area itself, and nothing in area 2, which is no one's neighbour.
        Assert.Empty(points[0].Spawned);
        AI_Agent_Enemy zombie = Assert.Single(points[1].Spawned);
        Assert.True(zombie.gameObject.activeSelf);
        Assert.Equal(points[1].transform.position, zombie.transform.position);
        Assert.Empty(points[2].Spawned);
        // Switching the point off is expected to despawn at once, with no frame: the zombie is
        // deactivated, removed from Spawned and the count reset to 0.
        points[1].allowed = false;
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Empty(points[1].Spawned);
        Assert.Equal(0, points[1].spawned);
    }

    // The second area is entered while the first area's pass still switches its points on, one a frame.
    [Fact]
    public void AnAreaEnteredWhileItsPointsAreStillSwitchingGetsThemAll()
    {
        Player(new Vector3(0, 1.5f, 100));
        // Point 0 lies in area 0; the points at x 18 and 22 both lie in area 1, whose box spans x
        // 15 to 25.
        SpawnPoint[] points = { Point(Vector3.zero), Point(new Vector3(18, 0, 0)), Point(new Vector3(22, 0, 0)) };
        SpawnArea[] areas = Areas(2);
        Frames(1);
        CapsuleCollider body = new GameObject("PlayerBody") { tag = "Player" }.AddComponent<CapsuleCollider>();
        areas[0].SendMessage("OnTriggerEnter", body);
        // After two frames only one of area 1's points is on, so that pass is still running.
        Frames(2);
        Assert.Single(points.Skip(1), p => p.allowed);
        // Entering area 1 now must still switch on its remaining point, and area 0's point as
        // well, since area 0 is area 1's neighbour.
        areas[1].SendMessage("OnTriggerEnter", body);
        Frames(6);
        Assert.All(points, p => Assert.True(p.allowed));
    }

    // Areas 20 apart along x, the first two neighbours of each other.
    static SpawnArea[] Areas(int count)
    {
        // Boxes of size 10 placed 20 apart don't overlap; areas from index 2 on get no neighbours.
        SpawnArea[] areas = new SpawnArea[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject("Area" + i);
            go.transform.position = new Vector3(i * 20, 0, 0);
            go.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
            areas[i] = go.AddComponent<SpawnArea>();
        }
        areas[0].Neighbors.Add(areas[1]);
        areas[1].Neighbors.Add(areas[0]);
        return areas;
    }

    [Fact]
    public void MobQueueSpawnsAHuntingGroupOnlyWhileMobIsOn()
    {
        Agent_Human player = Player(new Vector3(0, 1.5f, 100));
        IRespawner respawner = Singleton<Dispather>.GetInstance().Respawner;
        SpawnPoint point = Point(Vector3.zero);
        // A point queued for a mob spawns nothing while Mob is off.
        respawner.MobQueueAdd(point);
        Frames(2);
        Assert.Empty(point.Spawned);
        respawner.Mob = true;
        Frames(2);
        // With Mob on, the single point is expected to hold three zombies within two frames, all
        // chasing the player although it is 100 units away.
        Assert.Equal(3, point.Spawned.Count);
        Assert.All(point.Spawned, z => Assert.Same(player.gameObject, z.CurrentTarget));
        Assert.All(point.Spawned, z => Assert.Equal(NewAI.AIUnitState.Chase, State(z)));
    }

    [Fact]
    public void StoppedSpawningKeepsAllowedPointsEmptyUntilStartedAgain()
    {
        Player(new Vector3(0, 1.5f, 100));
        IRespawner respawner = Singleton<Dispather>.GetInstance().Respawner;
        SpawnPoint point = Point(Vector3.zero);
        // While spawning is stopped, allowing a point spawns nothing.
        respawner.StopSpawn();
        point.allowed = true;
        Assert.Empty(point.Spawned);
        // StartSpawn is expected to fill the already allowed point at once, with no frame, with
        // exactly one zombie; allowing it again adds no second one.
        respawner.StartSpawn();
        Assert.Single(point.Spawned);
        point.allowed = true;
        Assert.Single(point.Spawned);
    }

    [Fact]
    public void ZombieDespawnedTwiceGoesBackToItsPoolOnce()
    {
        IRespawner respawner = Singleton<Dispather>.GetInstance().Respawner;
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        // The second Despawn must have no effect: the pool lends the zombie once, and the next
        // Borrow gives a different object.
        respawner.Despawn(zombie);
        respawner.Despawn(zombie);
        Assert.Same(zombie.gameObject, Pools.Enemies.EnemyPools[0].Borrow());
        Assert.NotSame(zombie.gameObject, Pools.Enemies.EnemyPools[0].Borrow());
    }

    [Fact]
    public void ArenaSendsPresentAndNewZombiesAfterThePlayerUntilOff()
    {
        Agent_Human player = Player(new Vector3(0, 1.5f, 100));
        IRespawner respawner = Singleton<Dispather>.GetInstance().Respawner;
        // With the player 100 units away, the zombie is expected to stay Idle.
        AI_Agent_Enemy before = Spawn(Point(Vector3.zero));
        Frames(1);
        Assert.Equal(NewAI.AIUnitState.Idle, State(before));
        // ArenaOn is expected to switch zombies already present to Chase at once and to make later
        // spawns chase the player straight away; after ArenaOff, new spawns are Idle again.
        respawner.ArenaOn();
        AI_Agent_Enemy after = Spawn(Point(new Vector3(5, 0, 0)));
        Assert.Equal(NewAI.AIUnitState.Chase, State(before));
        Assert.Equal(NewAI.AIUnitState.Chase, State(after));
        Assert.Same(player.gameObject, after.CurrentTarget);
        respawner.ArenaOff();
        Assert.Equal(NewAI.AIUnitState.Idle, State(Spawn(Point(new Vector3(-5, 0, 0)))));
    }

    [Fact]
    public void NoiseBeaconLuresIdleZombiesInReachThatThenIdleThere()
    {
        // The player is placed far behind at z -100, so the zombies don't react to it.
        Player(new Vector3(0, 1.5f, -100));
        AI_Agent_Enemy near = Spawn(Point(Vector3.zero));
        AI_Agent_Enemy far = Spawn(Point(new Vector3(0, 0, 40)));
        Frames(1);
        // The zombie at the origin, about 6.1 from the beacon at (6, 1, 0), is expected to be
        // lured, while the one at z 40, about 40.5 away, stays Idle.
        Singleton<NewAI>.GetInstance().AddBeacon(new Vector3(6, 1, 0), 10, true);
        Assert.Equal(NewAI.AIUnitState.Chase, State(near));
        Assert.Equal(NewAI.AIUnitState.Idle, State(far));
        // The lured zombie is expected to idle again on arrival, up to 2 units short of the
        // beacon's x.
        FramesUntil(() => State(near) == NewAI.AIUnitState.Idle);
        Assert.InRange(near.transform.position.x, 4f, 6f);
    }

    [Fact]
    public void BeaconWalkOfAZombieWithWaypointsEndsInIdleAtTheBeacon()
    {
        Player(new Vector3(0, 1.5f, -100));
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        // The waypoint sits at the origin; with a waypoint present, the beacon puts the zombie in
        // Walk instead of Chase.
        zombie.Waypoints.Add(new GameObject("Waypoint").transform);
        Frames(1);
        Singleton<NewAI>.GetInstance().AddBeacon(new Vector3(2, 1, 0), 10);
        Assert.Equal(NewAI.AIUnitState.Walk, State(zombie));
        FramesUntil(() => State(zombie) == NewAI.AIUnitState.Idle);
        // The walk is still expected to end Idle within one unit of the beacon's x of 2.
        Assert.InRange(zombie.transform.position.x, 1f, 3f);
    }

    [Fact]
    public void EffectScaleInThePrefabNameReadsTheSameUnderACommaDecimalCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a culture-sensitive parse would misread "0.5" in
        // the prefab name; the test expects a scale of 0.5 all the same.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Resources.Register("Effects/Smoke_1_0.5", new GameObject("Smoke_1_0.5"));
            // LoadEffects is private and static, so reflection calls it on the "Effects" folder;
            // it returns pools named after each prefab.
            MethodInfo load = typeof(Pools.Effects).GetMethod("LoadEffects", BindingFlags.NonPublic | BindingFlags.Static);
            Pool<GameObject>[] pools = (Pool<GameObject>[])load.Invoke(null, new object[] { "Effects" });
            Assert.Equal(0.5f, pools.Single(p => p.name == "Smoke_1_0.5").Borrow().transform.localScale.x);
        }
        finally
        {
            // The original culture is restored even if an assert fails.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ZombieTouchingANeutralEatsItAndShotNeutralStops()
    {
        Player(new Vector3(0, 1.5f, -100));
        // A neutral character stands three units along x from the zombie at the origin.
        GameObject go = Character("Neutral");
        go.transform.position = new Vector3(3, 0, 0);
        AI_Agent_Neutral neutral = go.AddComponent<AI_Agent_Neutral>();
        go.SetActive(true);
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        Frames(1);
        Assert.Equal(100, neutral.Health);
        // The zombie's capsule is sent to the neutral's trigger as if the zombie had walked into
        // it.
        go.SendMessage("OnTriggerEnter", zombie.GetComponent<CapsuleCollider>());
        Assert.Equal(NewAI.AIUnitState.Eat, State(zombie));
        // The zombie is expected to feed on the neutral's root bone.
        Assert.Same(neutral.root_bone, zombie.EatTarget);
        Engine.Run(1.5f, 1f / 30f);
        // After 1.5 s its yaw is expected to lie between 5 and 89 degrees, turned toward the
        // neutral on +x; a yaw of 90 would face it squarely.
        Assert.InRange(zombie.transform.eulerAngles.y, 5f, 89f);
        // One point of damage is expected to take the neutral from 100 to 0 and switch off its nav
        // agent.
        neutral.TakeDamage(1);
        Assert.Equal(0, neutral.Health);
        Assert.False(go.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void PatrollingNeutralWalksToItsSecondWaypointAndBack()
    {
        GameObject go = Character("Neutral");
        AI_Agent_Neutral walker = go.AddComponent<AI_Agent_Neutral>();
        walker.Patrol = true;
        foreach (float x in new[] { 2f, -2f })
            walker.Waypoints.Add(Child(new GameObject("Route"), "Waypoint", new Vector3(x, 0, 0)).transform);
        go.SetActive(true);
        // Each wait allows up to 300 frames; together the three check that the walker reaches x 2,
        // turns back to -2 and returns to 2.
        FramesUntil(() => go.transform.position.x > 1.9f);
        FramesUntil(() => go.transform.position.x < -1.9f);
        FramesUntil(() => go.transform.position.x > 1.9f);
    }

    [Fact]
    public void EatTargetTurnsAZombieWithoutTargetToFeedOnItsCentre()
    {
        Player(new Vector3(0, 1.5f, -100));
        // A plain body at x 4, with a renderer and an EatTarget.
        GameObject car = new GameObject("Body");
        car.transform.position = new Vector3(4, 0, 0);
        car.AddComponent<MeshRenderer>();
        car.AddComponent<EatTarget>();
        AI_Agent_Enemy zombie = Spawn(Point(Vector3.zero));
        Frames(1);
        // The trigger comes from the head zone's collider, a child of the zombie, and is still
        // expected to start Eat.
        car.SendMessage("OnTriggerEnter", zombie.GetComponentInChildren<Zombie_Head>().GetComponent<Collider>());
        Assert.Equal(NewAI.AIUnitState.Eat, State(zombie));
        // The eat target is expected to be a child placed at the body's centre, here (4, 0, 0).
        Assert.Same(car.transform, zombie.EatTarget.transform.parent);
        Assert.Equal(car.transform.position, zombie.EatTarget.transform.position);
        Engine.Run(1.5f, 1f / 30f);
        Assert.InRange(zombie.transform.eulerAngles.y, 5f, 89f);
        // With a current target set, the trigger is expected to leave EatTarget unset.
        zombie.CurrentTarget = car;
        zombie.EatTarget = null;
        car.SendMessage("OnTriggerEnter", zombie.GetComponent<Collider>());
        Assert.Null(zombie.EatTarget);
    }

    [Fact]
    public void RagdollHandsTheBodyToPhysicsThenFreezesItAndStripsAllButKnees()
    {
        // The ragdoll is built by hand: animator, agent, a hips rigidbody, and a knee with a
        // rigidbody, joint and AutoLinkJoint.
        GameObject go = new GameObject("Zombie");
        go.AddComponent<Animator>();
        go.AddComponent<NavMeshAgent>();
        GameObject hips = Child(go, "Hips", Vector3.up);
        hips.AddComponent<Rigidbody>();
        GameObject knee = Child(hips, "knee_L", Vector3.down);
        knee.AddComponent<Rigidbody>();
        knee.AddComponent<CharacterJoint>();
        knee.AddComponent<AutoLinkJoint>();
        // Adding Ragdoll is expected to link the knee joint to the hips body and to make the
        // bodies kinematic.
        Ragdoll ragdoll = go.AddComponent<Ragdoll>();
        ragdoll.SleepTimer = 1f;
        Assert.Same(hips.GetComponent<Rigidbody>(), knee.GetComponent<CharacterJoint>().connectedBody);
        Assert.True(hips.GetComponent<Rigidbody>().isKinematic);
        hips.GetComponent<Rigidbody>().velocity = Vector3.up;
        // Exploding hands the body to physics: animator and agent switched off, hips no longer
        // kinematic.
        ragdoll.ToRagdollExplode();
        Assert.False(go.GetComponent<Animator>().enabled);
        Assert.False(go.GetComponent<NavMeshAgent>().enabled);
        Assert.False(hips.GetComponent<Rigidbody>().isKinematic);
        Frames(2);
        Assert.Equal(Vector3.zero, hips.GetComponent<Rigidbody>().velocity);
        // With a 1 s sleep timer, one more second freezes the ragdoll: isRagdoll is false and the
        // bodies are kinematic again.
        Engine.Run(1f, 1f / 30f);
        Assert.False(ragdoll.isRagdoll);
        Assert.True(knee.GetComponent<Rigidbody>().isKinematic);
        // DestroyRagdoll takes effect by the next frame: it removes the hips body and the knee's
        // joint parts, while the knee keeps its Rigidbody.
        ragdoll.DestroyRagdoll();
        Frames(1);
        Assert.Null(hips.GetComponent<Rigidbody>());
        Assert.NotNull(knee.GetComponent<Rigidbody>());
        Assert.Null(knee.GetComponent<CharacterJoint>());
        Assert.Null(knee.GetComponent<AutoLinkJoint>());
    }
}
