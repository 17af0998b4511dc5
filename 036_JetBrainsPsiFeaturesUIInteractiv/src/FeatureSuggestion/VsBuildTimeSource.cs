/*
 * Turns the solution builder's running requests into a build-start signal and a measured build
 * duration, ignoring incremental runners. Each request's state changes are followed: Started fires
 * BuildStarted and restarts the stopwatch, and any state with the Finished flag stops it and
 * publishes the elapsed time. One stopwatch is shared by all requests.
 */
using System;
using System.Diagnostics;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Util;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.FeatureSuggestion
{
  internal sealed class VsBuildTimeSource
  {
    private static readonly StandardPreconditions.ReadonlyToken ourReadonlyToken = new StandardPreconditions.ReadonlyToken(nameof(VsBuildTimeSource));
    
    private readonly Stopwatch myStopwatch = new Stopwatch();

    [NotNull] public ISimpleSignal BuildStarted { get; }
    [NotNull] public IProperty<TimeSpan> BuildTime { get; }

    public VsBuildTimeSource([NotNull] Lifetime lifetime, [NotNull] ISolutionBuilder solutionBuilder)
    {
      // The signal is wrapped as read-only, so only code holding the private token can fire it.
      BuildStarted = new SimpleSignal(lifetime, "VsBuildTimeSource.BuildStarted").EnsureReadonly(lifetime, ourReadonlyToken);
      BuildTime = new Property<TimeSpan>(lifetime, "VsBuildTimeSource.BuildTime");

      solutionBuilder.RunningRequest.ForEachValue_NotNull(lifetime, (requestLifetime, request) =>
      {
        request.State.ForEachValue_NotNull(requestLifetime, (runStateLifetime, runState) =>
        {
          if (request.Runner.IsIncremental)
            return;

          if (runState == BuildRunState.Started)
          {
            BuildStarted.Fire(true, ourReadonlyToken);

            myStopwatch.Reset();
            myStopwatch.Start();
          }
          else if (runState.HasFlag(BuildRunState.Finished))
          {
            myStopwatch.Stop();
            var time = myStopwatch.Elapsed;
            myStopwatch.Reset();

            BuildTime.SetValue(time, ourReadonlyToken);
          }
        });
      });
    }
  }
}
