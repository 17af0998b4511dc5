/*
 * Builds a presentation for a workspace, tied to a lifetime and given extra context components.
 */
using System.Collections.Generic;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  public interface IWorkspacePresentationFactory
  {
    IWorkspacePresentation CreatePresentation(Lifetime lifetime, IWorkspace workspace, IEnumerable<object> contextComponents);
  }
}
