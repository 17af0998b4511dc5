// Stand-in for the platform's helper that repeats an asynchronous step while it asks to go on, within a time limit.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace JetBrains.Util.Threading.Tasks
{
  public static class AsyncLoopEx
  {
    /// <summary>Runs the step again while it returns true and the time is not up; true when the step ended the loop,
    /// false when the time ran out first.</summary>
    public static async Task<bool> While(this Func<Task<bool>> step, TimeSpan timeout)
    {
      var watch = Stopwatch.StartNew();
      do
      {
        if (!await step())
          return true;
      } while (watch.Elapsed < timeout);
      return false;
    }
  }
}
