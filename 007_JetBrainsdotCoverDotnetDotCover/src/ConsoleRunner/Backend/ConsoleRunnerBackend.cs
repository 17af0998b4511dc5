using System;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend
{
  /// <summary>
  /// Starts a console runner's work: the context that its commands share, and the handling of what
  /// they throw.
  /// </summary>
  public static class ConsoleRunnerBackend
  {
    /// <summary>
    /// Writes the entry point's name as the first line of output. Relative paths in parameters are
    /// taken from the startup directory; TeamCity is recognised by the TEAMCITY_VERSION variable it
    /// sets for a build.
    /// </summary>
    public static CommandExecutionContext InitializeAndCreateContext(string entryPointName, FileSystemPath startupDirectory,
      IParametersBag parameters, Lifetime lifetime)
    {
      var messageWriter = new ConsoleMessageWriter();
      messageWriter.WriteDirectMessage(entryPointName);
      var isRunningUnderTeamCity = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION"));
      return new CommandExecutionContext(messageWriter, new PathConverter(startupDirectory), lifetime, isRunningUnderTeamCity);
    }

    /// <summary>
    /// Returns the action's exit code; an exception is written to the error output and gives 1.
    /// </summary>
    public static int HandleExceptions(Func<int> action)
    {
      try
      {
        return action();
      }
      catch (Exception exception)
      {
        Console.Error.WriteLine("Error: " + exception.Message);
        return 1;
      }
    }
  }
}
