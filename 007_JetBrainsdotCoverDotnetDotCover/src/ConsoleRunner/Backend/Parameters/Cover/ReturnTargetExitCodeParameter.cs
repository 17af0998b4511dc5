using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover
{
  /// <summary>
  /// Whether the runner ends with the exit code of the process it covered rather than its own.
  /// </summary>
  public class ReturnTargetExitCodeParameter : BoolParameter
  {
    public ReturnTargetExitCodeParameter(IParametersBag bag)
      : base(bag, false, "ReturnTargetExitCode")
    {
    }
  }
}
