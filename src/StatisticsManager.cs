using System;
using UnityEngine;

public class StatisticsManager : Singleton<StatisticsManager>
{
    public int Kills;
    public int HeadShots;
    public int ArmShots;
    public int LegShots;
    public int Bites;
    public int XP;
    public int Health;
    public float time;
    public Action OnFrag;

    public void Reset() { }
    public int GetLevelByXP(int xp) { return 1; }
    public Material GetLevelColor(int level) { return null; }
}
