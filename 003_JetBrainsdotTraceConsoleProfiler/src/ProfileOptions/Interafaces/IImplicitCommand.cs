namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces
{
  /// <summary>
  /// A profiling target in the old option style: an application to start or a process to attach to.
  /// </summary>
  public interface IImplicitCommand
  {
  }
}
