// Stand-in for Visual Studio's debugger engine's notice to a component that a process runs on.
namespace Microsoft.VisualStudio.Debugger.ComponentInterfaces
{
  public interface IDkmProcessContinueNotification
  {
    void OnProcessContinue(DkmProcess process);
  }
}
