// Stand-in for the coverage workspace that runs in this process: its container (chained to the shell's) holds the
// context's objects and the context over them, its id and its services; its snapshot container holds those of the
// snapshot it holds.
using System;
using System.Collections.Generic;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class LocalWorkspace : IWorkspace
  {
    public LocalWorkspace(Lifetime lifetime, IComponentContainer shellContainer, IEnumerable<object> contextComponents)
    {
      SnapshotContainer = new Property<ILightContainer>(lifetime, "LocalWorkspace.SnapshotContainer");
      SynchronizedLifetime = new JetBrains.Util.Threading.SynchronizedLifetime(lifetime);
      var container = new ComponentContainer(lifetime, "Workspace").ChainTo(shellContainer);
      var context = new List<object>(contextComponents);
      foreach (var component in context)
        container.Register(component);

      var signals = new WorkspaceSignals();
      var progressTracker = new WorkspaceProgressTracker();
      var snapshotManager = new WorkspaceSnapshotManager(lifetime, container, SnapshotContainer, progressTracker, shellContainer.Threading);
      container.Register(new WorkspaceContext(context)).Register(new WorkspaceId(Guid.NewGuid()))
        .Register(signals)
        .Register(progressTracker)
        .Register(snapshotManager)
        .Register(new WorkspacePresentableNameManager(signals, snapshotManager))
        .Register(new WorkspaceHealthTracker())
        .Register(new SnapshotMerger(progressTracker))
        .Register(new CumulativeSnapshotUpdater(snapshotManager, progressTracker));
      WorkspaceContainer = new ShellBasedContainer(container);
    }

    public ILightContainer WorkspaceContainer { get; }

    public IProperty<ILightContainer> SnapshotContainer { get; }

    public T GetComponent<T>() where T : class => WorkspaceContainer.GetComponent<T>();

    public JetBrains.Util.Threading.SynchronizedLifetime SynchronizedLifetime { get; }
  }
}
