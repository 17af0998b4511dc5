using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands
{
  /// <summary>
  /// What the commands of one run share; ExitCode is what the program ends with.
  /// </summary>
  public class CommandExecutionContext
  {
    public CommandExecutionContext(IMessageWriter messageWriter, PathConverter pathConverter, Lifetime consoleRunnerLifetime,
      bool isRunningUnderTeamCity)
    {
      MessageWriter = messageWriter;
      PathConverter = pathConverter;
      ConsoleRunnerLifetime = consoleRunnerLifetime;
      IsRunningUnderTeamCity = isRunningUnderTeamCity;
    }

    public IMessageWriter MessageWriter { get; }

    public PathConverter PathConverter { get; }

    /// <summary>
    /// Ends when the runner shuts down, after its command has run.
    /// </summary>
    public Lifetime ConsoleRunnerLifetime { get; }

    public bool IsRunningUnderTeamCity { get; }

    public int ExitCode { get; set; }
  }
}
