/*
 * Platform bridge: app name and code, mail, an app-info request, and native dialogs whose OK and
 * Cancel callbacks are optional.
 */
using System;

public interface INativeWrapper
{
    string AppName { get; }
    string AppCode { get; }
    void SendMail(string caption, string message, string subject, string mailto);
    void RequestAppiInfo();
    void ShowDialog(string title, string message, string ok, string cancel, Action OnOK = null, Action OnCancel = null);
    void ShowMessage(string title, string message);
}
