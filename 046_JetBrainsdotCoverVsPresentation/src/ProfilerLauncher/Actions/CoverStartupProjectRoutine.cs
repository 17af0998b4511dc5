/*
 * Builds the solution, then detects how the startup project should run and starts a coverage run
 * for it. A build request is issued while its duration is tracked. When the request finishes, a
 * step queued for a time when no reentrancy guard is held runs next. If the build failed, was
 * cancelled or was skipped, it asks the user whether to continue. Under the guard it then collects
 * the solution's coverage and attribute filters and starts configuration detection. Continuations
 * on the main-thread scheduler either report a detection fault or turn the result into a
 * configuration for the cover routine.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.dotCover.Core.ProfilerLauncher.Model;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.dotCover.Ide.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Profiler.VsIntegration;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.ProfilerLauncher.Actions
{
  [ShellComponent]
  internal class CoverStartupProjectRoutine
  {
    private readonly IConfigurationBuilderManager myConfigurationBuilderManager;
    private readonly ICoverRoutine myCoverRoutine;
    private readonly IConfiguratorFacade myConfiguratorFacade;
    private readonly IActivityTracker myActivityTracker;
    private readonly IThreading myThreading;
    private readonly Lifetime myLifetime;

    public CoverStartupProjectRoutine([NotNull] ICoverRoutine coverRoutine,
      [NotNull] IConfiguratorFacade configuratorFacade,
      [NotNull] IConfigurationBuilderManager configurationBuilderManager,
      [NotNull] IActivityTracker activityTracker,
      [NotNull] IThreading threading,
      [NotNull] Lifetime lifetime)
    {
      myCoverRoutine = coverRoutine ?? throw new ArgumentNullException(nameof(coverRoutine));
      myConfiguratorFacade = configuratorFacade ?? throw new ArgumentNullException(nameof(configuratorFacade));
      myConfigurationBuilderManager = configurationBuilderManager ?? throw new ArgumentNullException(nameof(configurationBuilderManager));
      myActivityTracker = activityTracker ?? throw new ArgumentNullException(nameof(activityTracker));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myLifetime = lifetime;
    }

    /// <summary>
    /// Public entry point; it passes no postprocessing step.
    /// </summary>
    public void CoverStartupProject(ISolution solution)
    {
      CoverStartupProject(solution, null);
    }

    private void CoverStartupProject(ISolution solution, [CanBeNull] Action<ICoverageConfiguration> postprocessConfiguration)
    {
      // Read once, before the build is requested; the later steps use this value, not a fresh
      // read.
      var additionalConfigurationRequested = myConfiguratorFacade.IsAdditionalConfigurationRequested();

      var solutionBuilder = solution.GetComponent<ISolutionBuilder>();

      // This lifetime's span until Terminate is tracked as SolutionBuildTime. It hangs off the
      // eternal lifetime, so only the Terminate calls below end it.
      var buildLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
      // Durations are bucketed by the exponential quantizer and shown in seconds converted from
      // milliseconds.
      myActivityTracker.TrackLifetimeDuration(buildLifetimeDefinition.Lifetime, @"SolutionBuildTime", ParameterValuesQuantizers.SharedParameterValuesQuantizers.ExponentialWithInitialStepHundred, ParameterValuesPresenters.SharedParameterValuesPresenters.MillisecondsToSeconds);

      var buildRequest = solutionBuilder.GetOrCreateBuildRequest();
      // Resolved here, outside the callbacks, from the solution's components.
      var filtersProvider = solution.GetComponent<ISolutionFiltersProvider>();
      buildRequest.ContinueWith(solution.GetLifetime(), (request) =>
      {
        myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, nameof(CoverStartupProject), () =>
        {
          // Failure path: timing is aborted instead of recorded, and the user chooses between
          // stopping and covering the output of the last successful build.
          if (request.HasErrors.Value || request.HasCancelled.Value || request.Skipped.Value)
          {
            myActivityTracker.AbortLifetimeDurationTracking(buildLifetimeDefinition.Lifetime);

            // Errors take precedence over cancellation, and a request that was only skipped gets
            // the Can't start build text. For example, HasErrors false and HasCancelled true gives
            // Build was cancelled.
            var messagePrefix = request.HasErrors.Value ? @"There were build errors" :
              request.HasCancelled.Value ? @"Build was cancelled" :
              @"Can't start build";

            if (!MessageBox.ShowYesNo($@"{messagePrefix}. Would you like to continue and start coverage analysis of the last successful build?"))
            {
              // The lifetime is ended before returning, so it does not stay open after the user
              // declines.
              buildLifetimeDefinition.Terminate();
              return;
            }
          }

          // Reached after a clean build or after the user chose to continue; a clean build ends
          // its duration tracking here.
          buildLifetimeDefinition.Terminate();

          CoverageFilterSet coverageFilters = null;
          AttributeFilterSet attributeFilters = null;
          Task<IConfigurationBuilderResult> detectConfigurationTask = null;
          // The three locals are assigned inside the guarded delegate and used right after Execute
          // returns, so the code relies on the delegate having run by then.
          myThreading.ReentrancyGuard.Execute(nameof(CoverStartupProject), () =>
          {
            // if we query the runtime filters after returning from this method they may be disposed even before GUI tries to access RD proxies stored in them (that happens semi-sync)
            coverageFilters = filtersProvider.GetCoverageFilters();
            attributeFilters = filtersProvider.GetAttributeFilters();
            // Only the solution is passed to detection; the other two arguments are null.
            detectConfigurationTask = myConfigurationBuilderManager.DetectConfiguration(null, solution, null);
          });
          // Runs only if detection faults. It shows the base exception's message, or a generic
          // text when no exception is attached.
          detectConfigurationTask.ContinueWith((t) =>
          {
            var errorText = (t.Exception == null) ? @"Failed to detect StartUp Project type" : t.Exception.GetBaseException().Message;
            MessageBox.ShowError(errorText, @"Error");
          }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, myThreading.Tasks.UnguardedMainThreadScheduler);
          // Runs only if detection completes successfully, so a cancelled detection reaches
          // neither continuation and shows nothing.
          detectConfigurationTask.ContinueWith((t) =>
            {
              var configurationResult = t.Result;

              switch (configurationResult.Type)
              {
                // The detected run argument and host parameters are copied into a new coverage
                // configuration, which then gets the filters and may be edited.
                case ConfigurationBuilderResultType.ConfigurationRun:
                  CoverConfiguration(new CoverageConfiguration
                  {
                    Configuration =
                    {
                      Argument = configurationResult.RunConfiguration.Argument,
                      HostParameters = configurationResult.RunConfiguration.HostParameters
                    }
                  }, additionalConfigurationRequested, postprocessConfiguration, coverageFilters, attributeFilters);
                  break;
                // Nothing was detected, so the user builds a configuration from scratch in the
                // editor.
                case ConfigurationBuilderResultType.DefaultRun:
                  CoverConfiguration(null, additionalConfigurationRequested, postprocessConfiguration, coverageFilters, attributeFilters);
                  break;
                // Any result type not listed here falls through without any action.
                case ConfigurationBuilderResultType.ErrorRun:
                  MessageBox.ShowError(configurationResult.ErrorMessage, @"Error");
                  break;
              }
          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, myThreading.Tasks.UnguardedMainThreadScheduler);
        });
      });
    }

    /// <summary>
    /// Puts the filters onto a detected configuration and opens the editor only if the user asked
    /// for more configuration or the configuration requires it. With no detected configuration, the
    /// editor always opens, seeded with the filters. A null from either editor call ends the method
    /// before any run starts.
    /// </summary>
    private void CoverConfiguration(ICoverageConfiguration configuration, bool additionalConfigurationRequested,
      [CanBeNull] Action<ICoverageConfiguration> postprocessConfiguration, CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters)
    {
      if (configuration != null)
      {
        configuration.SetFilters(coverageFilters);
        configuration.SetAttributeFilters(attributeFilters);

        if (additionalConfigurationRequested || configuration.RequiresExplicitConfiguration)
        {
          configuration = myConfiguratorFacade.EditConfiguration(configuration);
        }
      }
      else
      {
        configuration = myConfiguratorFacade.EditNewConfiguration(coverageFilters, attributeFilters);
      }

      if (configuration == null)
      {
        return;
      }

      // Postprocessing sees the final configuration, after filters and edits. The public entry
      // passes null, so it is skipped there.
      postprocessConfiguration?.Invoke(configuration);

      myCoverRoutine.RunConfiguration(configuration);
    }
  }
}
