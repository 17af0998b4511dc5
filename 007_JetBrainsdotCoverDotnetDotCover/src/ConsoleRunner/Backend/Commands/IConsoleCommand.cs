namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands
{
  public interface IConsoleCommand
  {
    /// <summary>
    /// Runs the command; its result is left in the context's ExitCode.
    /// </summary>
    void Execute();
  }
}
