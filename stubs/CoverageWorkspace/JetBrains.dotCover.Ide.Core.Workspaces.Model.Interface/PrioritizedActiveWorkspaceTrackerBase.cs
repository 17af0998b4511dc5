// Stand-in for the base of a source of the active workspace: it tells the tracker of its workspace for as long as it
// lives.
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface
{
  public abstract class PrioritizedActiveWorkspaceTrackerBase : IPrioritizedActiveWorkspaceTracker
  {
    protected PrioritizedActiveWorkspaceTrackerBase(Lifetime lifetime, IActiveWorkspaceTracker activeWorkspaceTracker)
    {
      ActiveWorkspace = new Property<IWorkspace>(lifetime, GetType().Name + ".ActiveWorkspace");
      (activeWorkspaceTracker as JetBrains.dotCover.Ide.Core.Workspaces.Model.ActiveWorkspaceTracker)?.Register(lifetime, this);
    }

    public abstract int Priority { get; }

    public IProperty<IWorkspace> ActiveWorkspace { get; }
  }
}
