// Stand-in for the IDE integration's tracker of the events of the solution's hierarchies in Visual Studio.
using JetBrains.DataFlow;

namespace JetBrains.VsIntegration.ProjectModel.HierarchyEvents
{
  public interface IVsSolutionEventsTracker
  {
    ISignal<VsHierarchyEventArgs> HierarchyEvents { get; }
  }
}
