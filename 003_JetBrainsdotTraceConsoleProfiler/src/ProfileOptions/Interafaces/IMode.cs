namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces
{
  /// <summary>
  /// A source of the profiling configuration in the old option style: the command line or an XML file.
  /// </summary>
  public interface IMode
  {
  }
}
