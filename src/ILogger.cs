/// <summary>
/// Logger contract: WriteLog takes any number of values of any type in one call.
/// </summary>
public interface ILogger
{
    void WriteLog(params object[] input);
    void SendLog();
}
