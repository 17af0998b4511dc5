// Stand-in for the coverage tool's tracker of the active workspace: of the sources registered, the workspace of the one
// of the highest priority that has one; null while none has.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.Workspaces.Model
{
  [ShellComponent]
  public sealed class ActiveWorkspaceTracker : IActiveWorkspaceTracker
  {
    private readonly List<IPrioritizedActiveWorkspaceTracker> mySources = new List<IPrioritizedActiveWorkspaceTracker>();

    public ActiveWorkspaceTracker(Lifetime lifetime)
    {
      ActiveWorkspace = new Property<IWorkspace>(lifetime, "ActiveWorkspaceTracker.ActiveWorkspace");
    }

    public IProperty<IWorkspace> ActiveWorkspace { get; }

    /// <summary>The source counts while the lifetime lives.</summary>
    public void Register(Lifetime lifetime, IPrioritizedActiveWorkspaceTracker source)
    {
      lock (mySources)
        mySources.Add(source);
      source.ActiveWorkspace.Change.Advise(lifetime, (IWorkspace _) => Update());
      lifetime.OnTermination(() =>
      {
        lock (mySources)
          mySources.Remove(source);
        Update();
      });
      Update();
    }

    private void Update()
    {
      lock (mySources)
        ActiveWorkspace.Value = mySources.Where(source => source.ActiveWorkspace.Value != null)
          .OrderByDescending(source => source.Priority).Select(source => source.ActiveWorkspace.Value).FirstOrDefault();
    }
  }
}
