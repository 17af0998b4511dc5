namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  /// <summary>
  /// The profiler's own exit codes, which the help of --propagate-exit-code names; the help's epilog lists the same.
  /// </summary>
  public static class ExitCode
  {
    public const int Success = 0;
    public const int Failure = 1024;
  }
}
