/*
 * The level's current goal, set by the level script: an object to reach (with the arrow pointing at
 * it, or hidden), a number of zombies to kill, or a time to hold out. The script waits while the
 * goal is open and goes on to its next step once it is met. The last ten seconds of a timer are
 * counted out on the message box.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveManager : MonoBehaviour
{
    public GameObject Arrow;
    public Text Counter;
    public float ReachDistance = 2f;

    private Transform target;
    private int frags;
    private int killsAtStart;
    private float timer;

    public void SetGoToTarget(string name)
    {
        Set(GameObject.Find(name).transform, true, 0, 0);
    }

    public void SetGoToTargetHidden(string name)
    {
        Set(GameObject.Find(name).transform, false, 0, 0);
    }

    /// <summary>
    /// The arrow follows the agent wherever it walks.
    /// </summary>
    public void SetGoToTargetMoving(string name)
    {
        SetGoToTarget(name);
    }

    public void SetFragGoal(float goal)
    {
        Set(null, false, (int)goal, 0);
    }

    public void SetTimerGoal(float goal)
    {
        Set(null, false, 0, goal);
    }

    private void Set(Transform target, bool arrow, int frags, float timer)
    {
        this.target = target;
        this.frags = frags;
        this.timer = timer;
        killsAtStart = Singleton<StatisticsManager>.GetInstance().Kills;
        Arrow.SetActive(arrow);
        Counter.gameObject.SetActive(frags > 0 || timer > 0f);
    }

    private void Update()
    {
        if (target != null)
        {
            Arrow.transform.LookAt(target.position);
            if (Vector3.Distance(Singleton<LoadGameplayComponent>.GetInstance().PlayerGO.transform.position, target.position) <= ReachDistance)
                Done();
        }
        else if (frags > 0)
        {
            int left = frags - (Singleton<StatisticsManager>.GetInstance().Kills - killsAtStart);
            Counter.text = left.ToString();
            if (left <= 0)
                Done();
        }
        else if (timer > 0f)
        {
            int shown = Mathf.CeilToInt(timer);
            timer -= Time.deltaTime;
            int left = Mathf.CeilToInt(timer);
            Counter.text = left.ToString();
            if (left < shown && left > 0 && left <= 10)
                Singleton<MessageBox>.GetInstance().ShowMessage(left.ToString(), MessageBox.MessageType.Big, 0.9f, 0.1f);
            if (timer <= 0f)
                Done();
        }
    }

    private void Done()
    {
        Set(null, false, 0, 0);
        Singleton<ScriptEditor>.GetInstance().NextStep();
    }
}
