using UnityEngine;

public class TimeController : Singleton<TimeController>
{
    /// <summary>
    /// Sets the game's time scale; force also applies it while the game is paused at scale 0.
    /// </summary>
    public void SetTimeScale(float scale, bool force)
    {
        if (force || Time.timeScale > 0f)
            Time.timeScale = scale;
    }
}
