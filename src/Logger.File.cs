/*
 * Copies Unity's log stream into a CSV file in persistentDataPath. On the first real error, it
 * closes the file and sends the whole contents as an analytics "Crash" event. HandleLog filters
 * and shapes each message, WriteLog appends one timestamped row, and SendLog reads the file back.
 * After the report is sent, HandleLog ignores all further messages.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;

public class FileLogger : Singleton<FileLogger>, ILogger
{

    private const string quote = "\"";
    private const string separator = "\",\"";
    private const string lineEnding = "<br /> \r\n";
    const string mailto = "support@studio.example";
    private StreamWriter SW = null;
    private string sender;
    bool HasError = false;
    bool Sended = false;
    private StringBuilder builder;

    protected void InitOnAwake()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy()
    {
        if (SW != null)
            SW.Close();
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {

        if ((HasError && Sended) || (logString.Contains("listener") || logString.Contains("GI") || logString.Contains("Layout") || logString.Contains("UnityEngine.NavMeshAgent"))) return;

        if (type == LogType.Log || type == LogType.Warning)
        {
            stackTrace = String.Empty;
            // A message containing "color" and a space is split at its first space: the first word
            // becomes the sender column and the rest becomes the message.
            if (logString.Contains("color") && logString.Contains(" "))
            {
                sender = logString.Substring(0, logString.IndexOf(" "));
                logString = logString.Substring(logString.IndexOf(" ") + 1);
            }
            else
            {
                sender = String.Empty;
            }
        }
        else if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
        {
            // Errors mentioning EGL or GLSL are written without setting HasError, and sender keeps
            // the value left by the previous message.
            if (!logString.Contains("[EGL]") && !logString.Contains("GLSL"))
            {
                sender = type.ToString();
                HasError = true;
            }
        }
        WriteLog(sender, separator, logString, separator, stackTrace);
        if (HasError && !Sended)
        {
            Sended = true;
            // Closing flushes the writer, so ReadAllLines in SendLog sees every row. A later
            // WriteLog starts a new file.
            SW.Close();
            SW = null;
            SendLog();
        }
    }

    public void SendLog()
    {
        string[] lines = File.ReadAllLines(Application.persistentDataPath + "/Log.csv");
        string logString = "I have an Error - see my log below:<br /> \r\n<br /> \r\n";
        foreach (var s in lines)
        {
            logString += s + lineEnding;
        }
        Singleton<Dispather>.GetInstance().Analytics.SendEvent("Crash", "Error Message", logString);
    }

    public void WriteLog(params object[] input)
    {
        if (SW == null)
        {
            SW = new StreamWriter(Application.persistentDataPath + "/Log.csv");
        }
        if (builder == null)
            builder = new StringBuilder(256);

        // A row looks like "time","sender","message","stack". The inner separators arrive with the
        // arguments from HandleLog; only the outer quotes and the timestamp are added here.
        builder.Length = 0;
        builder.Append(quote);
        builder.Append(DateTime.Now.ToString());
        builder.Append(separator);

        for (int i = 0; i < input.Length; i++)
        {
            builder.Append(input[i]);
        }
        builder.Append(quote);
        SW.WriteLine(builder);
    }
}
