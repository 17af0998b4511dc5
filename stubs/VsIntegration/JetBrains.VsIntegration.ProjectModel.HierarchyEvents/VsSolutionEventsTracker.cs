// Stand-in for the IDE integration's tracker of the events of the solution's hierarchies in Visual Studio: the host
// tracks each project's hierarchy while it is open, and the items added to it are told.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.ProjectModel.HierarchyEvents
{
  [SolutionComponent]
  public class VsSolutionEventsTracker : IVsSolutionEventsTracker
  {
    public ISignal<VsHierarchyEventArgs> HierarchyEvents { get; } = new Signal<VsHierarchyEventArgs>("HierarchyEvents");

    /// <summary>The host's call: the hierarchy's events are told while the lifetime lasts.</summary>
    public void Track(Lifetime lifetime, IVsHierarchy hierarchy)
    {
      var events = new Events(this, hierarchy);
      hierarchy.AdviseHierarchyEvents(events, out var cookie);
      lifetime.OnTermination(() => hierarchy.UnadviseHierarchyEvents(cookie));
    }

    private sealed class Events : IVsHierarchyEvents
    {
      private readonly VsSolutionEventsTracker myTracker;
      private readonly IVsHierarchy myHierarchy;

      public Events(VsSolutionEventsTracker tracker, IVsHierarchy hierarchy)
      {
        myTracker = tracker;
        myHierarchy = hierarchy;
      }

      public int OnItemAdded(uint itemidParent, uint itemidSiblingPrev, uint itemidAdded)
      {
        myTracker.HierarchyEvents.Fire(new VsHierarchyEventArgsOnItemAdded(myHierarchy, itemidAdded));
        return 0;
      }

      public int OnItemsAppended(uint itemidParent) => 0;
      public int OnItemDeleted(uint itemid) => 0;
      public int OnPropertyChanged(uint itemid, int propid, uint flags) => 0;
      public int OnInvalidateItems(uint itemidParent) => 0;
      public int OnInvalidateIcon(System.IntPtr hicon) => 0;
    }
  }
}
