/*
 * Spawns zombies at the spawn points the areas switch on. Each point borrows enemies from its
 * allowed pools up to its spawn limit, and despawned enemies go back to their pools. Points queued
 * for a mob get a group of hunting enemies while Mob is on, and arena mode sends every enemy,
 * present and spawned later, after the player.
 */
using System.Collections.Generic;
using UnityEngine;
using Smooth.Pools;

public class RespawnManagerMain : Singleton<RespawnManagerMain>, IRespawner
{
    const int MobSize = 3;
    const float MobInterval = 5f;

    public bool Mob { get; set; }
    public bool IsSpawn { get; private set; } = true;

    bool arena;
    float mobTimer;
    readonly List<SpawnPoint> points = new List<SpawnPoint>();
    readonly List<SpawnPoint> mobQueue = new List<SpawnPoint>();

    void Update()
    {
        mobTimer -= Time.deltaTime;
        // Points of an earlier scene are gone: the respawner lives for the whole run.
        points.RemoveAll(point => point == null);
        mobQueue.RemoveAll(point => point == null);
        if (Mob && IsSpawn && mobQueue.Count > 0 && mobTimer <= 0f)
        {
            mobTimer = MobInterval;
            SpawnMob(mobQueue[0]);
            mobQueue.RemoveAt(0);
        }
    }

    public void Spawn(SpawnPoint point)
    {
        if (!points.Contains(point)) points.Add(point);
        while (IsSpawn && point.spawned < point.spawnlimit && SpawnOne(point, point.GetAllowedPools(), false))
            point.spawned++;
    }

    public void Spawn(SpawnPoint point, string name)
    {
        if (SpawnOne(point, Pools.Enemies.GetEnemyPoolByName(name), false)) point._spawned++;
    }

    public void SpawnRemove(SpawnPoint point)
    {
        points.Remove(point);
        mobQueue.Remove(point);
    }

    public void Despawn(params AI_Agent_Enemy[] agents)
    {
        foreach (AI_Agent_Enemy agent in agents)
        {
            if (agent == null || !agent.gameObject.activeSelf) continue;
            if (agent.pool != null) agent.pool.Release(agent.gameObject);
            else agent.gameObject.SetActive(false);
        }
    }

    public void SpawnMob(SpawnPoint point)
    {
        for (int i = 0; i < MobSize; i++)
            if (SpawnOne(point, point.GetAllowedPools(), true)) point._spawned++;
    }

    public void MobQueueAdd(SpawnPoint point)
    {
        if (point != null && !mobQueue.Contains(point)) mobQueue.Add(point);
    }

    public void StartSpawn()
    {
        IsSpawn = true;
        foreach (SpawnPoint point in points.ToArray()) Spawn(point);
    }

    public void StopSpawn()
    {
        IsSpawn = false;
    }

    public void ArenaOn()
    {
        arena = true;
        SetArena(true);
        Singleton<NewAI>.GetInstance().Arena();
    }

    public void ArenaOff()
    {
        arena = false;
        SetArena(false);
    }

    void SetArena(bool on)
    {
        foreach (NewAI.AIUnit unit in Singleton<NewAI>.GetInstance().AIEnemies)
            unit.aiAgent.ArenaMode = on;
    }

    /// <summary>
    /// Borrows an enemy from a random pool, places it at the point and starts its life; a hunting
    /// enemy chases the player at once.
    /// </summary>
    bool SpawnOne(SpawnPoint point, List<Pool<GameObject>> pools, bool hunt)
    {
        if (point == null || pools.Count == 0) return false;
        Pool<GameObject> pool = pools[Utils.RandomRange(0, pools.Count - 1)];
        GameObject go = pool.Borrow();
        AI_Agent_Enemy agent = go.GetComponent<AI_Agent_Enemy>();
        agent.pool = pool;
        agent.point = point;
        agent.ArenaMode = arena || hunt;
        go.transform.position = point.transform.position;
        go.transform.rotation = point.transform.rotation;
        go.SetActive(true);
        agent.Init();
        point.Spawned.Add(agent);
        return true;
    }
}
