/*
 * Publishes build progress as a value from 0 to 1 for whichever request the solution builder is
 * running. Each change of the running request queues HandleNewRequest under a read lock. That
 * method resets the value and, for the request's lifetime, subscribes to every project's state
 * changes and to projects being added or removed. Each of these events calls RecalculateProgress,
 * which divides the finished projects by all projects minus the skipped count held in
 * mySkippedProjects.
 */
using System;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class BuilderProgressManager
  {
    private readonly ISolutionBuilder mySolutioBuilder;
    private readonly ILogger myLogger;
    private readonly SolutionBuilderControllerPrototype mySolutionBuilderControllerPrototype;
    /// <summary>
    /// Count of skipped projects taken from the builder controller's graph state. It is refreshed
    /// only when a project enters Running and is reused between refreshes.
    /// </summary>
    private int mySkippedProjects;

    public BuilderProgressManager(Lifetime lifetime, IShellLocks locks, ISolutionBuilder solutioBuilder, ILogger logger, SolutionBuilderControllerPrototype solutionBuilderControllerPrototype)
    {
      mySolutioBuilder = solutioBuilder;
      myLogger = logger;
      mySolutionBuilderControllerPrototype = solutionBuilderControllerPrototype;
      Progress = new Property<decimal>(lifetime, "BuilderProgressManager::Progress");
      mySolutioBuilder.RunningRequest.Change.Advise_NoAcknowledgement(lifetime, () =>
      {
        locks.QueueReadLock(lifetime, "HandleNewRequest", HandleNewRequest);
      });
    }

    public IProperty<decimal> Progress { get; }

    private void HandleNewRequest()
    {
      var request = mySolutioBuilder.RunningRequest.Value;
      if (request is null)
      {
        return;
      }

      var reqLifetime = request.Lifetime;
      // A request that has already ended leaves the previous progress value in place.
      if (reqLifetime.IsTerminated)
      {
        return;
      }
      Progress.Value = 0m;
      mySkippedProjects = 0;
      // для отображения процента сборки надо взять количество завершенных проектов 
      // разделить на максимальное количество проектов и перевести в проценты
      // имеются проблемы. Для пропущенных проектов нет BuildRunState.Finished 
      // но есть State == ProjectBuildingState.Skipped
      // следовательно получив Changed event значения State надо пересчитать процент
      foreach (var req in request.Projects)
      {
        req.State.Change.Advise(reqLifetime, stateArgs =>
        {
          RecalculateProgress(stateArgs.HasNew && stateArgs.New == BuildRunState.Running);
        });
      }
      request.Projects.AddRemove.Advise(reqLifetime, args =>
      {
        if (args.IsAdding)
        {
          args.Value.State.Change.Advise(reqLifetime, stateArgs =>
          {
            RecalculateProgress(stateArgs.HasNew && stateArgs.New == BuildRunState.Running);
          });
        }
        // Removals are recounted too, since the number of projects changes.
        RecalculateProgress(args.Value.State.Value == BuildRunState.Running);
      });
      // Computes the starting value without refreshing the skipped count, which was just reset to
      // 0.
      RecalculateProgress(false);
    }

    private void RecalculateProgress(bool shouldCalculateSkippedProjects)
    {
      var request = mySolutioBuilder.RunningRequest.Value;
      if (request is null)
      {
        return;
      }

      // Once progress reaches 1 it stays there until a new request resets it to 0.
      if (Progress.Value == 1)
      {
        return;
      }
      var max = request.Projects.Count;
      var done = request.Projects.Count(x => x.State.Value.HasFlag(BuildRunState.Finished));

      // when shouldCalculateSkippedProjects == true 
      // recalculate skipped projects
      // It needs, because user might change selection during build.
      if (shouldCalculateSkippedProjects)
      {
        var projStates = mySolutionBuilderControllerPrototype.GraphState.Value;
        if (projStates != null)
        {
          mySkippedProjects = projStates.AllStates.Count(x => x.ProjectBuildingState == ProjectBuildingState.Skipped);
        }
        myLogger.Trace("max = {0}, finished = {1}, skipped = {2}", max, done, mySkippedProjects);
      }

      // Example: 10 projects with 2 skipped and 4 finished gives 4 / 8 = 0.5. If skipped projects
      // leave nothing to build, progress is 1, and Math.Min caps the cases where finished exceeds
      // the remaining count.
      max -= mySkippedProjects;
      var progress = max <= 0 ? 1.0m : done / (decimal)max;
      Progress.Value = Math.Min(progress, 1m);
    }
  }
}
