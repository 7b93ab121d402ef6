/*
 * Offline analytics back-end that sends nothing and only echoes each call to the Unity console, so
 * views and events can be checked during development.
 */
using UnityEngine;

public class DummyAnalytics : Singleton<DummyAnalytics>, IAnalytics
{
    public void Init()
    {
        Debug.Log("Analytics inited");
    }
    /// <summary>
    /// Sends the view.
    /// </summary>
    /// <param name="viewName">View name.</param>
    public void SendView(string viewName)
    {
        Debug.Log("Analytics send view " + viewName);
    }
    /// <summary>
    /// Sends the event.
    /// </summary>
    /// <param name="category">Category.</param>
    /// <param name="action">Action.</param>
    public void SendEvent(string category, string action)
    {
        Debug.Log("Analytics send event " + action + " in " + category);
    }
    /// <summary>
    /// Sends the event.
    /// </summary>
    /// <param name="category">Category.</param>
    /// <param name="action">Action.</param>
    /// <param name="label">Label.</param>
    public void SendEvent(string category, string action, string label)
    {
        // Example: SendEvent("Shop", "Buy", "Sword") logs "Analytics send event Buy in Shop with
        // Sword".
        Debug.Log("Analytics send event " + action + " in " + category + " with " + label);
    }
}
