// Stand-in for the IDE integration's event of an item added to a hierarchy of Visual Studio.
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.ProjectModel.HierarchyEvents
{
  public sealed class VsHierarchyEventArgsOnItemAdded : VsHierarchyEventArgs
  {
    public VsHierarchyEventArgsOnItemAdded(IVsHierarchy hierarchy, uint itemidAdded) : base(hierarchy) => ItemidAdded = itemidAdded;

    public uint ItemidAdded { get; }
  }
}
