/*
 * Forwards views and events to Unity Analytics as custom events. The category argument is dropped,
 * and Init does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityAnalytics : Singleton<UnityAnalytics>, IAnalytics
{
    public void Init()
    {

    }
    /// <summary>
    /// Sends the view.
    /// </summary>
    /// <param name="viewName">View name.</param>
    public void SendView(string viewName)
    {
        // A view is recorded as a custom event named after the view.
        UnityEngine.Analytics.Analytics.CustomEvent(viewName);
    }
    /// <summary>
    /// Sends the event.
    /// </summary>
    /// <param name="category">Category.</param>
    /// <param name="action">Action.</param>
    public void SendEvent(string category, string action)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(action);
    }
    /// <summary>
    /// Sends the event.
    /// </summary>
    /// <param name="category">Category.</param>
    /// <param name="action">Action.</param>
    /// <param name="label">Label.</param>
    public void SendEvent(string category, string action, string label)
    {
        // The label is sent as the single parameter, keyed by the action. For example, ("Shop",
        // "Buy", "Sword") sends event "Buy" with {"Buy": "Sword"}.
        UnityEngine.Analytics.Analytics.CustomEvent(action, new Dictionary<string, object>()
        {
            {action,label}
        });
    }
}
