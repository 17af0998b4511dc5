namespace JetBrains.dotMemory.Shellless.Profiling
{
  /// <summary>
  /// A running launch of a profiled program, told when its co-worker process has exited.
  /// </summary>
  public interface IProfilingLaunch
  {
    /// <summary>
    /// The pid is that of the coordinator process that shut the co-worker down; null when there is none.
    /// </summary>
    void CoWorkerExited (int? shutdownCoWorkerPid);
  }
}
