using UnityEngine;

public class InteractionManager : Singleton<InteractionManager>
{
    public void SetTarget(InteractionTarget target, float timeToFill, string text, bool allowed) { }
    public void ClearTarget(InteractionTarget target) { }
}
