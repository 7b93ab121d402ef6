/*
 * Statistics of the running level: kills (OnFrag is raised on each new kill), hits by body part,
 * bites taken, the player's health and the time played, plus the player's level from his XP
 * (1 to 25, one level per 1000 XP) and the rank colour of a level (one per five levels).
 */
using System;
using System.Collections;
using UnityEngine;

public class StatisticsManager : Singleton<StatisticsManager>
{
    private int _kills;
    public int HeadShots;
    public int ArmShots;
    public int LegShots;
    public int Bites;
    public int XP;
    public int Health;
    public float time;
    public Action OnFrag;

    private static readonly Color[] LevelColors =
    {
        new Color(0.8f, 0.5f, 0.2f), new Color(0.75f, 0.75f, 0.75f), new Color(1f, 0.84f, 0f),
        new Color(0.9f, 0.9f, 1f), new Color(0.7f, 0.9f, 1f),
    };
    private Material[] _materials;

    public int Kills
    {
        get { return _kills; }
        set
        {
            bool frag = value > _kills;
            _kills = value;
            if (frag && OnFrag != null) OnFrag();
        }
    }

    /// <summary>
    /// Starts a level: counters at zero, XP from the saved player, the clock running from 0.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        _kills = HeadShots = ArmShots = LegShots = Bites = 0;
        XP = PlayerBinaryDataManager.PlayerData.XP;
        time = 0;
        StartCoroutine(Clock());
    }

    private IEnumerator Clock()
    {
        while (true)
        {
            yield return null;
            time += Time.deltaTime;
        }
    }

    public int GetLevelByXP(int xp)
    {
        return Mathf.Clamp(1 + xp / 1000, 1, 25);
    }

    public Material GetLevelColor(int level)
    {
        if (_materials == null)
        {
            _materials = new Material[LevelColors.Length];
            for (int i = 0; i < LevelColors.Length; i++)
                _materials[i] = new Material(Shader.Find("UI/Default")) { color = LevelColors[i] };
        }
        return _materials[Mathf.Clamp((level - 1) / 5, 0, LevelColors.Length - 1)];
    }
}
