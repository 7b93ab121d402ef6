/*
 * Streams every Unity log message to a UNET debug server as a DebugMessage carrying one string.
 * Messages that arrive before the client is connected are queued. Once a later message finds the
 * connection up, the queue is sent first, in arrival order.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using UnityEngine.Networking;

public class NetworkLogger : Singleton<NetworkLogger>, ILogger
{
    public class DebugMsgType
    {
        public static short DebugMsg = 48;
    }

    public class DebugMessage : MessageBase
    {
        public string logentry;

        /// <summary>
        /// The wire form is a single string, so Serialize and Deserialize must stay symmetric.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(logentry);
        }

        public override void Deserialize(NetworkReader reader)
        {
            logentry = reader.ReadString();
        }
    }

    /// <summary>
    /// Where the debug server listens; a build for another network sets its own address here.
    /// </summary>
    public string DebugServer = "127.0.0.1";
    public int DebugPort = 7777;

    private StringBuilder builder;
    private NetworkClient client = new NetworkClient();
    private List<string> pending = new List<string>();
    private DebugMessage message = new DebugMessage();

    private void InitOnAwake()
    {
        Application.logMessageReceived += HandleLog;
        client.Connect(DebugServer, DebugPort);
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        WriteLog(logString, stackTrace);
    }

    public void WriteLog(params object[] input)
    {
        if (builder == null)
            builder = new StringBuilder(256);

        builder.Length = 0;

        for (int i = 0; i < input.Length; i++)
        {
            builder.Append(input[i]);
        }
        // The queue is flushed only when a new message arrives; connecting alone sends nothing.
        if (client.isConnected)
        {
            if (pending.Count > 0)
            {
                for (int i = 0; i < pending.Count; i++)
                {
                    message.logentry = pending[i];
                    client.Send(DebugMsgType.DebugMsg, message);
                }
                pending.Clear();
            }
            message.logentry = builder.ToString();
            client.Send(DebugMsgType.DebugMsg, message);
        }
        else
        {
            // Queued entries are kept until a later write finds the connection up.
            pending.Add(builder.ToString());
        }
    }

    public void SendLog()
    {
    }
}
