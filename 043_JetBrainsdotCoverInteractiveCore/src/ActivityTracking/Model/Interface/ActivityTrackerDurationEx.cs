using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  /// <summary>
  /// Tracks how long things take: from the call to the lifetime's end, quantized and presented, as an action of the id,
  /// unless the tracking is aborted before the lifetime ends.
  /// </summary>
  public static class ActivityTrackerDurationEx
  {
    private static readonly HashSet<Lifetime> ourAborted = new HashSet<Lifetime>();

    public static void TrackLifetimeDuration(this IActivityTracker tracker, Lifetime lifetime, string id,
      IParameterValuesQuantizer quantizer, IParameterValuesPresenter presenter)
    {
      var stopwatch = Stopwatch.StartNew();
      lifetime.OnTermination(() =>
      {
        lock (ourAborted)
          if (ourAborted.Remove(lifetime))
            return;
        tracker.TrackAction(id, presenter.Present(quantizer.Quantize(stopwatch.ElapsedMilliseconds)));
      });
    }

    public static void AbortLifetimeDurationTracking(this IActivityTracker tracker, Lifetime lifetime)
    {
      lock (ourAborted)
        ourAborted.Add(lifetime);
    }
  }
}
