// Stand-in for the coverage workspace's tracker of progress: the id under which the workspace reports the progress
// of a task to the indicator, while the lifetime lasts.
using JetBrains.Application.Progress;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Contract.WorkspaceCore
{
  public interface IWorkspaceProgressTracker
  {
    ProgressId CreateProgressId(Lifetime lifetime, IProgressIndicator progress);
  }
}
