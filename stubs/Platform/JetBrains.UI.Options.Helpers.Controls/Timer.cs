// Stand-in for the platform's timer of a lifetime: it runs the action after the interval, again and again when it
// repeats, until the lifetime ends.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Options.Helpers.Controls
{
  public sealed class Timer
  {
    public Timer(Lifetime lifetime, TimeSpan interval, bool repeat, Action action)
    {
      var timer = new System.Threading.Timer(_ =>
      {
        if (lifetime.IsAlive)
          action();
      }, null, interval, repeat ? interval : System.Threading.Timeout.InfiniteTimeSpan);
      lifetime.OnTermination(() => timer.Dispose());
    }
  }
}
