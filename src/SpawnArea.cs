/*
 * Splits the level into box-shaped areas linked as neighbours. When the player enters an area,
 * spawn points and renderers are enabled in nearby areas and disabled in farther ones. Init keeps
 * a size-based number of the SpawnPoints lying inside the box, and FillList walks the neighbour
 * graph to fill the activation and deactivation lists. OnTriggerEnter switches renderers at once
 * and starts ProcessList, which flips each point's allowed flag one point per frame. A static
 * field ensures that only one area's ProcessList runs at a time.
 */
using Smooth.Algebraics;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SpawnArea : MonoBehaviour
{
    /// <summary>
    /// Neighbour steps from the starting area that still count as near; areas exactly Depth + 1
    /// steps away go to the deactivation list.
    /// </summary>
    const int Depth = 3;//3

    const int Population = 40; //40-70

    bool _active;

    /// <summary>
    /// Set while ProcessList switches this area's points, so a pass stopped part-way leaves the
    /// area to the next pass whichever way it goes.
    /// </summary>
    bool _switching;

    /// <summary>
    /// The last point FillList picked and queued with Respawner.MobQueueAdd.
    /// </summary>
    SpawnPoint MobPoint;

    #region MB
    
    void Start()
    {
        Init();
    }

    #endregion

    [SerializeField]
    public List<SpawnArea> Neighbors = new List<SpawnArea>();
    [SerializeField]
    SpawnPoint[] Points;

    /// <summary>
    /// Returns null when the area kept no points; entries can also be null when fewer points lay
    /// inside the box than pointsNum.
    /// </summary>
    public SpawnPoint GetRandomPoint()
    {
        return Points.Length > 0 ? Points[Utils.RandomRange(0, Points.Length - 1)] : null;
    }

    bool inited;
    MeshRenderer[] ChildRenderers;
    /// <summary>
    /// OnTriggerEnter calls this if the player arrives before Start has run it.
    /// </summary>
    void Init()
    {
        inited = true;
        ChildRenderers = GetComponentsInChildren<MeshRenderer>();

        List<SpawnPoint> allPoints = new List<SpawnPoint>();

        allPoints.AddRange(FindObjectsOfType<SpawnPoint>());

        BoxCollider box = GetComponent<BoxCollider>();

        Vector3 Center = box.center;

        Vector3 Size = box.size;

        Vector3 Position = transform.position;

        List<SpawnPoint> inside = new List<SpawnPoint>();

        // Keeps only points strictly inside the box. The bounds add the box center and half its
        // size directly to the world position, so the box is treated as axis-aligned and unscaled.
        inside.AddRange(allPoints.FindAll(
            new Predicate<SpawnPoint>((SpawnPoint query) =>
                {
                    float x = query.transform.position.x, y = query.transform.position.y, z = query.transform.position.z;

                    return 
                        (x < Position.x + Center.x + Size.x / 2f &&
                         x > Position.x + Center.x - Size.x / 2f &&

                         y < Position.y + Center.y + Size.y / 2f &&
                         y > Position.y + Center.y - Size.y / 2f &&

                         z < Position.z + Center.z + Size.z / 2f &&
                         z > Position.z + Center.z - Size.z / 2f);
                }
            )));

        float boxArea=Size.x * Size.z;

        // The cast applies to the area before the integer division: a 100 by 60 box gives 6000 /
        // 40 = 150 points, while a 5 by 5 box gives 0, which is raised to 1.
        int pointsNum = Mathf.Max(1, (int)boxArea / Population);
        
        Utils.Shuffle<SpawnPoint>(ref inside);

        Points = new SpawnPoint[pointsNum];

        // After the shuffle, the first pointsNum candidates are kept and the SpawnPoint components
        // of the rest are destroyed; with fewer candidates, the remaining slots stay null.
        for (int i = 0; i < inside.Count; i++)
        {
            if (i < pointsNum)
            {
                Points[i] = inside[i];
            }
            else
            {
                Destroy(inside[i]);
            }
        }

        for (int i = 0; i < Points.Length; i++)
        {
            if (Points[i] == null) continue;
            // A positive hasArea makes the point set allowed to false, so kept points start
            // disabled until ProcessList enables them.
            Points[i].hasArea++;

            if (OverrideEnemies) Points[i].AllowedEnemies = AllowedEnemiesOverride;
        }
    }

    Coroutine CurrentProcessor;
    static SpawnArea CurrentProcessingArea;

    public bool OverrideEnemies = false;
    [EnumFlag]
    public SpawnPoint.EnemyClasses AllowedEnemiesOverride = SpawnPoint.EnemyClasses.Doctor | SpawnPoint.EnemyClasses.Worker | SpawnPoint.EnemyClasses.Office | SpawnPoint.EnemyClasses.Sport | SpawnPoint.EnemyClasses.Military | SpawnPoint.EnemyClasses.Civillian | SpawnPoint.EnemyClasses.Police;

    void OnTriggerEnter(Collider other)
    {
        // Only the player's CapsuleCollider counts, so the player's other colliders don't
        // retrigger the area.
        if (other.tag == "Player" && other is CapsuleCollider)
        {
            if (!inited) Init();

            bool isSpawn = Dispather.GetInstance().Respawner.IsSpawn;
            
            for (int i = 0; i < Points.Length; i++)
            {
                // The value equals spawnlimit, so the spawned setter doesn't despawn; the counter
                // simply reads as full.
                if (isSpawn && Points[i] != null) Points[i].spawned = Points[i].spawnlimit;
            }

            // Stops the coroutine of whichever area ran last, this one included, before starting a
            // new pass.
            if (CurrentProcessingArea != null && CurrentProcessingArea.CurrentProcessor != null)
                CurrentProcessingArea.StopCoroutine(CurrentProcessingArea.CurrentProcessor);

            FillList(this, 0, ref ActivationList, ref DeactivationList);
            CurrentProcessor = StartCoroutine(ProcessList());
            CurrentProcessingArea = this;

            // Uses this area's lists as they currently stand; renderers change in the same frame,
            // while spawn points follow over several frames.
            SwitchRenderers(ref ActivationList, ref DeactivationList);
        }
    }

    void SwitchRenderers(ref List<SpawnArea> activationList, ref List<SpawnArea> deactivationList)
    {
        for (int shown = 0; shown < activationList.Count; shown++)
        {
            for (int i = 0; i < activationList[shown].ChildRenderers.Length; i++)
            {
                if (!activationList[shown].ChildRenderers[i].enabled)
                    activationList[shown].ChildRenderers[i].enabled = true;
            }
        }

        for (int hidden = 0; hidden < deactivationList.Count; hidden++)
        {
            // An area present in both lists stays visible, because activation wins.
            if (!activationList.Contains(deactivationList[hidden]))
            {
                for (int i = 0; i < deactivationList[hidden].ChildRenderers.Length; i++)
                {
                    if (deactivationList[hidden].ChildRenderers[i].enabled)
                        deactivationList[hidden].ChildRenderers[i].enabled = false;
                }
            }
        }
    }

    IEnumerator ProcessList()
    {
        // _active is set before the area's points are enabled, so a later pass skips that area
        // unless this one was stopped before all of them were.
        for (int i = 0; i < ActivationList.Count; i++)
        {
            if (!ActivationList[i]._active || ActivationList[i]._switching)
            {
                ActivationList[i]._active = true;
                ActivationList[i]._switching = true;

                for (int ii = 0; ii < ActivationList[i].Points.Length; ii++)
                {
                    // Counts and nulls are checked again on every step because each step follows a
                    // frame's wait, during which the lists can change.
                    if (ActivationList != null && ActivationList.Count > i && ActivationList[i].Points != null && ActivationList[i].Points.Length > ii && ActivationList[i].Points[ii] != null) ActivationList[i].Points[ii].allowed = true;
                    // Yields one frame per point, so switching a large area spreads the
                    // Respawner.Spawn calls over many frames.
                    yield return null;
                }
                ActivationList[i]._switching = false;
            }
        }

        for (int i = 0; i < DeactivationList.Count; i++)
        {
            // Areas that are also in ActivationList stay active; setting allowed to false
            // unregisters each point and despawns its enemies.
            if ((DeactivationList[i]._active || DeactivationList[i]._switching) && !ActivationList.Contains(DeactivationList[i]))
            {
                DeactivationList[i]._active = false;
                DeactivationList[i]._switching = true;

                for (int ii = 0; ii < DeactivationList[i].Points.Length; ii++)
                {
                    if (DeactivationList != null && DeactivationList.Count > i && DeactivationList[i].Points != null && DeactivationList[i].Points.Length > ii && DeactivationList[i].Points[ii] != null) DeactivationList[i].Points[ii].allowed = false;
                    yield return null;
                }
                DeactivationList[i]._switching = false;
            }
        }
    }

    public List<SpawnArea> ActivationList=new List<SpawnArea>();
    public List<SpawnArea> DeactivationList = new List<SpawnArea>();

    /// <summary>
    /// Callers pass the area itself: the loop counts area.Neighbors but visits this area's
    /// Neighbors. Depths 0 to Depth add the area to activationList once, depth Depth + 1 adds it to
    /// deactivationList, and deeper calls return. An area already in a list doesn't stop the
    /// recursion; only depth does, so cycles end after Depth + 1 steps. An area reached at both
    /// depth 2 and depth 4 sits in both lists.
    /// </summary>
    public void FillList(SpawnArea area, int currentdepth, ref List<SpawnArea> activationList, ref List<SpawnArea> deactivationList)
    {
        if (currentdepth > (Depth + 1)) return;

        if (currentdepth <= Depth) // 0<=3
        {
            if (!activationList.Contains(this))
            {
                activationList.Add(this);

                // The starting area at depth 0 queues no mob; every other newly added area that
                // has points queues one random point.
                if (currentdepth > 0 && Points.Length > 0)
                {
                    MobPoint = Points[Utils.RandomRange(0, Points.Length - 1)];

                    Dispather.GetInstance().Respawner.MobQueueAdd(MobPoint);
                }
            }
        }
        else
        {
            if (!deactivationList.Contains(this)) deactivationList.Add(this);
        }

        if ((currentdepth + 1) <= (Depth + 1))
        {
            for (int i = 0; i < area.Neighbors.Count; i++)
            {
                Neighbors[i].FillList(Neighbors[i], currentdepth + 1, ref activationList, ref deactivationList);
            }
        }
    }
}
