// Stand-in for the snapshot manager of a workspace that runs in this process: opening a snapshot reads its file, and
// holding one (read or made in the workspace) gives the workspace a new snapshot container (chained to the workspace's)
// with the snapshot's components, in place of the last one. As from a workspace in another process, the container comes later, on the shell's main thread (at once
// where the shell has no threading). The snapshot's highlighting in the IDE starts as the IDE's settings say.
using System;
using System.Threading.Tasks;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class WorkspaceSnapshotManager : IWorkspaceSnapshotManager
  {
    private readonly Lifetime myLifetime;
    private readonly ComponentContainer myWorkspaceContainer;
    private readonly IProperty<ILightContainer> mySnapshotContainer;
    private readonly WorkspaceProgressTracker myProgressTracker;
    private readonly IThreading myThreading;
    private LifetimeDefinition mySnapshotLifetime;
    private SnapshotPersistenceMode myMode = SnapshotPersistenceMode.DirectWriteToTargetLocation;

    public WorkspaceSnapshotManager(Lifetime lifetime, ComponentContainer workspaceContainer, IProperty<ILightContainer> snapshotContainer,
      WorkspaceProgressTracker progressTracker, IThreading threading)
    {
      myThreading = threading;
      myLifetime = lifetime;
      myWorkspaceContainer = workspaceContainer;
      mySnapshotContainer = snapshotContainer;
      myProgressTracker = progressTracker;
    }

    /// <summary>The file of the snapshot held; null while none is.</summary>
    public string Location { get; private set; }

    /// <summary>The snapshot held; null while none is.</summary>
    public CoverageSnapshot Snapshot { get; private set; }

    public Task OpenSnapshotAsync(string fileName, bool flag, ProgressId progressId)
    {
      try
      {
        var progress = myProgressTracker.GetIndicator(progressId);
        progress.Start(1);
        Hold(CoverageSnapshot.Read(fileName), fileName);
        progress.Advance();
        return Task.FromResult(true);
      }
      catch (Exception exception)
      {
        return Task.FromException(exception);
      }
    }

    /// <summary>Holds the snapshot, of the file given (null for none), in place of the last one.</summary>
    public void Hold(CoverageSnapshot snapshot, string fileName)
    {
      Snapshot = snapshot;
      Location = fileName;

      mySnapshotLifetime?.Terminate();
      mySnapshotLifetime = Lifetime.Define(myLifetime);
      var container = new ComponentContainer(mySnapshotLifetime.Lifetime, "Snapshot").ChainTo(myWorkspaceContainer);
      container.Register(snapshot);
      container.Register(new SnapshotSaver(snapshot, this, myProgressTracker));
      container.Register(new SnapshotReportBuilder(snapshot, myProgressTracker));
      container.Register(new SnapshotSections(snapshot, fileName));
      var tree = new SnapshotCoverageTree(snapshot, myWorkspaceContainer.GetComponent<WorkspaceSignals>());
      container.Register(tree);
      container.Register(new SnapshotReverseCoverage(snapshot, tree));
      container.Register(new JetBrains.dotCover.Ide.Core.Highlighting.Model.SnapshotHighlightingState(mySnapshotLifetime.Lifetime, HighlightingEnabledByDefault()));
      var snapshotContainer = new ShellBasedContainer(container);
      if (myThreading == null)
        mySnapshotContainer.Value = snapshotContainer;
      else
        myThreading.Dispatcher.BeginInvoke(mySnapshotLifetime.Lifetime, "WorkspaceSnapshotManager.SnapshotContainer", () => mySnapshotContainer.Value = snapshotContainer);
    }

    /// <summary>Whether the IDE highlights a snapshot's coverage as it opens: as its settings say, where it has any.</summary>
    private bool HighlightingEnabledByDefault()
    {
      var settings = System.Linq.Enumerable.FirstOrDefault(myWorkspaceContainer.GetComponents<JetBrains.Application.Settings.ISettingsStore>());
      return settings == null || settings.BindToContextTransient(JetBrains.Application.Settings.ContextRange.ApplicationWide)
        .GetValue((JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.HighlightingSettings s) => s.HighlightingEnabledByDefault);
    }

    public SnapshotPersistenceMode GetSnapshotPersistenceMode() => myMode;

    public void SetSnapshotPersistenceMode(SnapshotPersistenceMode mode) => myMode = mode;
  }
}
