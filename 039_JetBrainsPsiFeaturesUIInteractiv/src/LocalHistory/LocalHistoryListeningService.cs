/*
 * Exposes a flag that stays false until the solution load scheduler runs the queued PreparePsi
 * task, which sets it to true.
 */
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryListeningService
  {
    public LocalHistoryListeningService(ISolutionLoadTasksScheduler solutionScheduler)
    {
      // start listening to changes only after the solution is loaded
      solutionScheduler.EnqueueTask(new SolutionLoadTask("Start listening to changes", SolutionLoadTaskKinds.PreparePsi,
                                                         () => { ShouldListenToChanges = true; }));
    }

    /// <summary>
    /// Nothing in this class sets it back to false.
    /// </summary>
    public bool ShouldListenToChanges { get; private set; }
  }
}
