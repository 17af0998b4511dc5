namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces
{
  /// <summary>
  /// The parsed arguments that an option parser hands on.
  /// </summary>
  public interface IConsoleApplicationArgs
  {
  }
}
