// Stand-in for the product's monitor of the managed exceptions that Visual Studio's debugger stops at: the debugger's
// state, and the exception of it.
using JetBrains.Collections.Viewable;
using JetBrains.MelbeTra.Feature.Services.Debugger;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public interface IVsManagedExceptionMonitor
  {
    IReadonlyProperty<IExceptionInfo> CurrentException { get; }
    IReadonlyProperty<IDebuggerStateInfo> CurrentState { get; }
  }
}
