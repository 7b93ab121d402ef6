using UnityEngine;

public class DummyNativeWrapper : Singleton<DummyNativeWrapper>, INativeWrapper
{
    public string AppName { get { return "Standalone"; } }
    public string AppCode { get { return "Standalone"; } }
    public void SendMail(string caption, string message, string subject, string mailto)
    {
        Debug.Log("Mail sent");
    }

    public void RequestAppiInfo() { }
    /// <summary>
    /// Neither OnOK nor OnCancel is ever invoked.
    /// </summary>
    public void ShowDialog(string title, string message, string ok, string cancel, System.Action OnOK = null, System.Action OnCancel = null)
    {
        Debug.Log("Show dialogue " + title + message);
    }

    public void ShowMessage(string title, string message)
    {
        Debug.Log("Show Message " + title + " " + message);
    }
}
