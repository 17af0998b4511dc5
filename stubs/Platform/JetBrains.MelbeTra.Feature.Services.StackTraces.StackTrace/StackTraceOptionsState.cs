// Stand-in for the stack trace explorer's options as they stand when a stack trace is parsed.
namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace
{
  public sealed class StackTraceOptionsState
  {
    public StackTraceOptionsState(bool wrapLines)
    {
      WrapLines = wrapLines;
    }

    public bool WrapLines { get; }
  }
}
