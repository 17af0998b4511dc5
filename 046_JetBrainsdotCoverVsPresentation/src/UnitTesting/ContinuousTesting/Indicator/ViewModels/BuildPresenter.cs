/*
 * Tracks the solution builder's running request and turns its state changes and per-project build
 * errors into a failed flag, a failed-build details view model and a tooltip text. For each
 * running request it subscribes to the request's state and to every project's error signal, both
 * scoped to that request's lifetime. State handling and view model creation are dispatched to the
 * main thread. The creation task is shared under a lock, so the first error of a build creates one
 * details view model and every error is then forwarded to it. A Started state clears that task so
 * the next build gets a fresh model.
 */
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal class BuildPresenter
  {
    private const string BuildRunningTooltipText = "Build running";
    private const string BuildFailedTooltipText = "Build failed";

    /// <summary>
    /// Guards myDetailsViewModelCreationTask, which the state handler resets and the error handler
    /// reads and sets.
    /// </summary>
    private readonly object myLock = new object();
    private readonly ILogger myLogger;
    private readonly Lifetime myLifetime;
    private readonly ISolutionBuilderEventNavigationService mySolutionBuilderEventNavigationService;
    private readonly IActionManager myActionManager;
    private readonly ITheming myTheming;
    private readonly IThreading myThreading;
    /// <summary>
    /// Null until the first error after a Started state; it then holds the main-thread task that
    /// creates the details view model.
    /// </summary>
    private System.Threading.Tasks.Task<FailedBuildDetailsViewModel> myDetailsViewModelCreationTask;

    /// <summary>
    /// Written only inside main-thread tasks and read by GetTooltipLines; null or empty yields no
    /// tooltip lines.
    /// </summary>
    private string myTooltipText;

    public BuildPresenter(Lifetime lifetime, ISolutionBuilder solutionBuilder,
      ISolutionBuilderEventNavigationService solutionBuilderEventNavigationService,
      IActionManager actionManager, ITheming theming, IThreading threading)
    {
      myLogger = Logger.GetLogger(GetType());
      myLifetime = lifetime;
      mySolutionBuilderEventNavigationService = solutionBuilderEventNavigationService;
      myActionManager = actionManager;
      myTheming = theming;
      myThreading = threading;
      BuildFailed = new Property<bool>(lifetime, "BuildPresenter.BuildFailed");
      FailedBuildDetailsViewModel = new Property<IAutomation>(lifetime, "BuildPresenter.FailedBuildDetailsViewModel");

      // When the presenter's lifetime ends, the property is cleared before the old model is
      // disposed, so it no longer references a disposed model.
      lifetime.AddAction(() =>
      {
        var oldModel = FailedBuildDetailsViewModel.Value as FailedBuildDetailsViewModel;
        FailedBuildDetailsViewModel.Value = null;
        oldModel?.Dispose();
      });

      // Each non-null running request gets its own lifetime, which scopes the state and error
      // subscriptions below to that one build.
      solutionBuilder.RunningRequest.ForEachValue_NotNull(
        lifetime,
        (buildRequestLifetime, buildRequest) =>
        {
          buildRequest.State.ForEachValue(buildRequestLifetime,
            (stateLifetime, state) => { ProcessBuildState(buildRequest, state); });

          foreach (var projectRequest in buildRequest.Projects)
          {
            // Every project feeds the same handler, so errors in three projects call OnBuildError
            // three times and all three events reach one view model.
            projectRequest.BuildErrorSignal.Advise(buildRequestLifetime, OnBuildError);
          }
        });
    }

    public IProperty<bool> BuildFailed { get; }
    public IProperty<IAutomation> FailedBuildDetailsViewModel { get; }

    public IReadOnlyList<RichText> GetTooltipLines()
    {
      // Callers must hold the threading reentrancy guard.
      myThreading.ReentrancyGuard.AssertGuarded();

      if (!string.IsNullOrEmpty(myTooltipText))
        return new List<RichText> { new RichText(myTooltipText) };

      return EmptyList<RichText>.ReadOnly;
    }

    private void ProcessBuildState(ISolutionBuilderRequest buildRequest, BuildRunState state)
    {
      // Idle changes neither the tooltip nor the failed flag.
      if (state == BuildRunState.Idle)
        return;

      // The reset happens synchronously rather than inside the dispatched task, so an error that
      // arrives right after Started creates a new model instead of reusing the previous build's
      // task.
      if (state == BuildRunState.Started)
      {
        lock (myLock)
          myDetailsViewModelCreationTask = null;
      }

      myThreading.Tasks.StartNew(myLifetime, Scheduling.MainThreadDispatcher, () =>
      {
        // Started shows the running tooltip and drops the old model but leaves BuildFailed
        // unchanged. Any state other than Started or Completed changes nothing.
        if (state == BuildRunState.Started)
        {
          myTooltipText = BuildRunningTooltipText;
          var oldModel = FailedBuildDetailsViewModel.Value as FailedBuildDetailsViewModel;
          FailedBuildDetailsViewModel.Value = null;
          oldModel?.Dispose();
          return;
        }

        if (state == BuildRunState.Completed)
        {
          if (!buildRequest.HasErrors.Value)
          {
            myTooltipText = null;

            // A cancelled build with no errors clears the tooltip but keeps BuildFailed at its
            // previous value.
            if (!buildRequest.HasCancelled.Value)
            {
              BuildFailed.Value = false;
              return;
            }
          }
          else
          {
            // A build that completes with errors sets the same flag and tooltip as OnBuildError,
            // even if no error signal has fired.
            myTooltipText = BuildFailedTooltipText;
            BuildFailed.Value = true;
          }
        }
      });
    }

    private void OnBuildError(ISolutionBuilderEvent errorEvent)
    {
      lock (myLock)
      {
        // Only the first error since the last Started creates the task. Later errors reuse it, so
        // one model collects all of that build's events.
        if (myDetailsViewModelCreationTask == null)
        {
          myDetailsViewModelCreationTask = myThreading.Tasks.StartNew(myLifetime, Scheduling.MainThreadDispatcher,
            () =>
            {
              var viewModel = new FailedBuildDetailsViewModel(mySolutionBuilderEventNavigationService,
                myActionManager, myTheming, myThreading);
              myTooltipText = BuildFailedTooltipText;
              BuildFailed.Value = true;
              FailedBuildDetailsViewModel.Value = viewModel;
              return viewModel;
            });

          // A faulted creation is only logged. The forwarding continuation below skips faulted
          // tasks.
          myDetailsViewModelCreationTask.ContinueWith(t => myLogger.LogAggregatedException(t.Exception, false),
            System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }

        // Every error, including the one that started creation, is passed to the model only once
        // it exists. If creation faulted or was cancelled, the event is dropped.
        myDetailsViewModelCreationTask.ContinueWith(
          t => { t.Result.OnProjectBuildEventReceived(errorEvent); },
          System.Threading.CancellationToken.None,
          System.Threading.Tasks.TaskContinuationOptions.NotOnFaulted |
          System.Threading.Tasks.TaskContinuationOptions.NotOnCanceled |
          System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously, myThreading.Tasks.Scheduler);
      }
    }
  }
}
