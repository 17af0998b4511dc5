namespace JetBrains.dotCover.ConsoleRunner
{
  /// <summary>
  /// The zone of a console runner's entry point, which a program's zone marker names.
  /// </summary>
  public interface IConsoleRunnerEntryPointEnvZone
  {
  }
}
