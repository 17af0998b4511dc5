// Stand-in for the integration's monitor of Visual Studio's save commands (Save, Save All): it fires after each one that
// Visual Studio executes. No Visual Studio runs here, so only the host fires it.
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.VsIntegration.Shell
{
  [ShellComponent]
  public class VsSaveMonitor
  {
    public VsSaveMonitor(Lifetime lifetime)
    {
      SaveExecuted = new SimpleSignal(lifetime, "VsSaveMonitor.SaveExecuted");
    }

    public ISimpleSignal SaveExecuted { get; }
  }
}
