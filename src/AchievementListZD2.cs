/// <summary>
/// Achievements of the second game; each name is the server's short code.
/// </summary>
public enum AchievementListZD2
{
    achievement_arena_survivor,
}
