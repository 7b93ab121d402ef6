/*
 * Holds a spawn location's state: whether the Respawner may spawn here, how many areas claimed it,
 * which enemy classes it accepts and which enemies it has spawned. Setting allowed registers or
 * unregisters the point with Dispather's Respawner, and turning it off also despawns every enemy
 * in Spawned. The accepted classes are turned into a cached list of enemy pools from
 * Pools.Enemies.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Smooth.Pools;

public class SpawnPoint : MonoBehaviour
{
#region midas

    bool _allowed;
    public bool allowed
    {
        // Runs on every assignment, even of the same value, so assigning true twice calls
        // Respawner.Spawn twice.
        set
        {
            _allowed = value;
            if (value)
            {
                Dispather.GetInstance().Respawner.Spawn(this);
            }
            else
            {
                Dispather.GetInstance().Respawner.SpawnRemove(this);

                Despawn();
            }
        }

        get
        {
            return _allowed;
        }
    }

    int _hasArea;
    public int hasArea
    {
        // Any positive value forces allowed to false, which unregisters the point and despawns its
        // enemies; zero or less leaves allowed unchanged.
        set
        {
            _hasArea = value;
            if (value > 0)
            {
                allowed = false;
            }
        }
        get
        {
            return _hasArea;
        }
    }

#endregion

    #region Dynamically complex

    // ~1.11 - point distance from 0,0,0 vector
    public float DistanceFromStart;
    // ~0.1-2.2 - vector magnitude
    public float MagnitudeFromStart;
    // DistanceFromStart multiplier
    // declared in Respawner (current powered) DF-mod
    public float Hardness;

    /// <summary>
    /// One bit per class, so all seven together equal 127.
    /// </summary>
    [Flags]
    public enum EnemyClasses
    {
        Doctor      = 1 << 0,
        Worker      = 1 << 1,
        Office      = 1 << 2,
        Sport       = 1 << 3,
        Military    = 1 << 4,
        Civillian   = 1 << 5,
        Police      = 1 << 6
    }

    [EnumFlag]
    public EnemyClasses AllowedEnemies = EnemyClasses.Doctor | EnemyClasses.Worker | EnemyClasses.Office | EnemyClasses.Sport | EnemyClasses.Military | EnemyClasses.Civillian | EnemyClasses.Police;
    List<Pool<GameObject>> AllowedPools = new List<Pool<GameObject>>();
    /// <summary>
    /// Computed on first use and reused afterwards. An empty result is recomputed on every call,
    /// and later changes to AllowedEnemies don't alter a non-empty cached list.
    /// </summary>
    public List<Pool<GameObject>> GetAllowedPools()
    {
        if (AllowedPools.Count == 0)
        {
            AllowedPools = CalculateAllowedPools();
        }
        return AllowedPools;
    }

    List<Pool<GameObject>> CalculateAllowedPools()
    {
        // Pools are appended in the enum's order; Doctor | Police adds the Doctor pools first,
        // then the Police pools.
        List<Pool<GameObject>> pools=new List<Pool<GameObject>>();

        if (IsSet(AllowedEnemies, EnemyClasses.Doctor))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Doctor"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Worker))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Worker"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Office))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Office"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Sport))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Sport"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Military))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Military"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Civillian))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Civillian"));
        }

        if (IsSet(AllowedEnemies, EnemyClasses.Police))
        {
            pools.AddRange(Pools.Enemies.GetEnemyPoolByName("Police"));
        }

        return pools;
    }

    public static bool IsSet(EnemyClasses value, EnemyClasses flag)
    {
        // True only when every bit of flag is set: for value Doctor | Police (65) and flag Police
        // (64), 65 & 64 = 64, which gives true.
        return ((value & flag) == flag);
    }
    #endregion

    #region Spawn and despawning
    //just Spawn counter
    public int _spawned;

    public List<AI_Agent_Enemy> Spawned = new List<AI_Agent_Enemy>();

    public int spawned
    {
        set
        {
            // Above spawnlimit, all tracked enemies are despawned first, then the stored count
            // becomes the assigned value, replacing Despawn's decrement. With a limit of 1,
            // assigning 2 despawns the list and leaves _spawned at 2.
            if (value > spawnlimit)
            {
                Despawn();
            }
            _spawned = value;
        }
        get
        {
            return _spawned;
        }
    }

    void Despawn()
    {
        if (Spawned.Count > 0)
        {
            // A copy of the list is passed, so clearing Spawned afterwards doesn't change what the
            // Respawner receives.
            Dispather.GetInstance().Respawner.Despawn(Spawned.ToArray());
            _spawned -= Spawned.Count;
            Spawned.Clear();
        }
    }
    #endregion

    public int spawnlimit = 1;
}
