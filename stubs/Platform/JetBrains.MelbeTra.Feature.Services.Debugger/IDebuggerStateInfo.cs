// Stand-in for the product's state of the debugger: whether it stands at a break, and the exception it stopped at.
namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public interface IDebuggerStateInfo
  {
    bool IsOnBreakpoint { get; }

    /// <summary>Null when it didn't stop at an exception.</summary>
    IExceptionInfo CurrentException { get; }
  }
}
