/*
 * Console logger. WriteLog joins its arguments with no separator, adds a blank line and prints the
 * text through MonoBehaviour.print. SendLog does nothing.
 */
using UnityEngine;
using System.Text;
public class DebugLogger : Singleton<DebugLogger>, ILogger
{
    private StringBuilder builder;

    public void SendLog()
    {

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
        builder.Append("\n\n");
        print(builder.ToString());
    }
}
