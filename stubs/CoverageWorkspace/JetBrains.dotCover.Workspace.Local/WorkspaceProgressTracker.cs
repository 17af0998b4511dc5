// Stand-in for the progress tracker of a workspace that runs in this process: a progress id names the indicator that
// the workspace's tasks report to, while its lifetime lasts.
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class WorkspaceProgressTracker : IWorkspaceProgressTracker
  {
    private readonly Dictionary<int, IProgressIndicator> myIndicators = new Dictionary<int, IProgressIndicator>();
    private int myLastId;

    public ProgressId CreateProgressId(Lifetime lifetime, IProgressIndicator progress)
    {
      lock (myIndicators)
      {
        var id = ++myLastId;
        myIndicators[id] = progress;
        lifetime.OnTermination(() =>
        {
          lock (myIndicators)
            myIndicators.Remove(id);
        });
        return new ProgressId(id);
      }
    }

    /// <summary>The indicator of the id; one that shows nothing once the id's lifetime has ended.</summary>
    public IProgressIndicator GetIndicator(ProgressId progressId)
    {
      lock (myIndicators)
        return progressId != null && myIndicators.TryGetValue(progressId.Id, out var indicator) ? indicator : NullProgressIndicator.Create();
    }
  }
}
