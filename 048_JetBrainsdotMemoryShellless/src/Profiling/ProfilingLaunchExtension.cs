using JetBrains.Annotations;

namespace JetBrains.dotMemory.Shellless.Profiling
{
  public static class ProfilingLaunchExtension
  {
    /// <summary>
    /// Notifies launch object that there is an only co-worker process is running, and there is no coordinator process.
    /// </summary>
    public static void CoWorkerExited ([NotNull] this IProfilingLaunch launch)
    {
      launch.CoWorkerExited (shutdownCoWorkerPid: null);
    }
  }
}
