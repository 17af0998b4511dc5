// Stand-in for Visual Studio's debugger engine's notice to a component that a process was created.
namespace Microsoft.VisualStudio.Debugger.ComponentInterfaces
{
  public interface IDkmProcessCreateNotification
  {
    void OnProcessCreate(DkmProcess process, DkmWorkList workList, DkmEventDescriptor eventDescriptor);
  }
}
