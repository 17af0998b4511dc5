// Stand-in for the profiler's message of a session: its text, how grave it is and the result code it stands for.
namespace JetBrains.Profiler.Profile
{
  public class MessageInfo
  {
    public MessageInfo(AlertSeverity severity, string message, uint hResult)
    {
      Severity = severity;
      Message = message;
      HResult = hResult;
    }

    public AlertSeverity Severity { get; }

    public string Message { get; set; }

    public uint HResult { get; }
  }
}
