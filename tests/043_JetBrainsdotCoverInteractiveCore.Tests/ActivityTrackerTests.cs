/*
 * Checks that the time a lifetime lasts reaches the usage statistics only when that lifetime
 * terminates, and only if its tracking was not aborted. It also checks that records keep their
 * order alongside a plain tracked action. The tracker is made by reflection from its type name,
 * with the statistics as its constructor argument.
 */
using System;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.Lifetimes;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Tests
{
  [TestFixture]
  public class ActivityTrackerTests
  {
    [Test]
    public void BuildTimeGoesToTheUsageStatisticsWhenTheBuildEndsUnlessItIsAborted()
    {
      var statistics = new Application.ActivityTrackingNew.UsageStatistics();
      // Made as the component container makes the shell components.
      var tracker = (IActivityTracker) Activator.CreateInstance(typeof(IActivityTracker).Assembly.GetType("JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.ActivityTracker"), statistics);
      var build = new LifetimeDefinition();
      var aborted = new LifetimeDefinition();
      // The name, the quantizer and the presenter together make the record "SolutionBuildTime.0s"
      // for this build, which lasts well under a second.
      tracker.TrackLifetimeDuration(build.Lifetime, "SolutionBuildTime", ParameterValuesQuantizers.SharedParameterValuesQuantizers.ExponentialWithInitialStepHundred, ParameterValuesPresenters.SharedParameterValuesPresenters.MillisecondsToSeconds);
      tracker.TrackLifetimeDuration(aborted.Lifetime, "SolutionBuildTime", ParameterValuesQuantizers.SharedParameterValuesQuantizers.ExponentialWithInitialStepHundred, ParameterValuesPresenters.SharedParameterValuesPresenters.MillisecondsToSeconds);
      // Aborting happens while the lifetime is still alive, so its later termination records
      // nothing.
      tracker.AbortLifetimeDurationTracking(aborted.Lifetime);
      // Nothing is recorded while both lifetimes still live.
      Assert.That(statistics.TrackedActions, Is.Empty);

      // The aborted lifetime ends first, yet only the build's duration appears below.
      aborted.Terminate();
      build.Terminate();
      // An empty value records the bare action name.
      tracker.TrackAction("OpenSnapshot", string.Empty);
      Assert.That(statistics.TrackedActions, Is.EqualTo(new[] {"SolutionBuildTime.0s", "OpenSnapshot"}));
    }
  }
}
