/*
 * Shell component that creates a WorkspacePresentation for a workspace and registers it in the
 * presentations registry, keyed by the workspace's WorkspaceId, for the given lifetime before
 * returning it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Common.Util;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ContainersFactory;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services
{
  [ShellComponent]
  internal class WorkspacePresentationFactory : IWorkspacePresentationFactory
  {
    private readonly IPresentationContainersFactory myContainersFactory;
    private readonly IWorkspacePresentationsRegistry myPresentationsRegistry;

    public WorkspacePresentationFactory(
      [NotNull]IPresentationContainersFactory containersFactory,
      [NotNull] IWorkspacePresentationsRegistry presentationsRegistry)
    {
      // Both dependencies are required; a null argument throws ArgumentNullException.
      myContainersFactory = containersFactory ?? throw new ArgumentNullException(nameof(containersFactory));
      myPresentationsRegistry = presentationsRegistry ?? throw new ArgumentNullException(nameof(presentationsRegistry));
    }

    public IWorkspacePresentation CreatePresentation(Lifetime lifetime, IWorkspace workspace, IEnumerable<object> contextComponents)
    {
      // The same lifetime is given to the presentation and to its registration.
      var result = new WorkspacePresentation(lifetime, workspace, myContainersFactory, contextComponents);
      myPresentationsRegistry.RegisterWorkspacePresentation(lifetime, workspace.GetComponent<WorkspaceId>(), result);
      return result;
    }
  }
}
