using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Instance
{
  /// <summary>
  /// Whether the run is handed to a new instance instead of covering here. This console runner
  /// reads no parameter that asks for one, so no instance is started and coverage runs here.
  /// </summary>
  public class StartNewInstanceParameter
  {
    public StartNewInstanceParameter(CommandExecutionContext context, IParametersBag bag)
    {
    }

    public bool TryStartInstance() => false;
  }
}
