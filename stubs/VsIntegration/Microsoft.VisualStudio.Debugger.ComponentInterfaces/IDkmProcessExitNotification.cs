// Stand-in for Visual Studio's debugger engine's notice to a component that a process exited.
namespace Microsoft.VisualStudio.Debugger.ComponentInterfaces
{
  public interface IDkmProcessExitNotification
  {
    void OnProcessExit(DkmProcess process, int exitCode, DkmEventDescriptor eventDescriptor);
  }
}
