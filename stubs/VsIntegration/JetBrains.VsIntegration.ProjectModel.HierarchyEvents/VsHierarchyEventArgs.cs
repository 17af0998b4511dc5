// Stand-in for the IDE integration's event of a hierarchy of Visual Studio.
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.ProjectModel.HierarchyEvents
{
  public abstract class VsHierarchyEventArgs
  {
    protected VsHierarchyEventArgs(IVsHierarchy hierarchy) => Hierarchy = hierarchy;

    public IVsHierarchy Hierarchy { get; }
  }
}
