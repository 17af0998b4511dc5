/*
 * Adds no members of its own: it joins the shared TypedContext base to the workspace presentation
 * context interface.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Shared.TypedContext;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services
{
  public class WorkspacePresentationContext : TypedContext, IWorkspacePresentationContext
  {
  }
}
