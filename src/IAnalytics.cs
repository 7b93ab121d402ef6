/// <summary>
/// Analytics contract: screen views and category and action events, optionally labelled.
/// </summary>
public interface IAnalytics
{
    void Init();
    void SendView(string viewName);
    void SendEvent(string category, string action);
    void SendEvent(string category, string action, string label);
}
