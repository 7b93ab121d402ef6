/// <summary>
/// Achievements of the first game; each name is the server's short code.
/// </summary>
public enum AchievementListZD1
{
    achievement_i_do_not_know_when_i_die,
    achievement_now_lets_play,
    achievement_i_believe_i_can_fly,
    achievement_it_does_not_change_anything,
    achievement_eat_this,
    achievement_i_gave_birth_to_you_ill_kill_you,
}
