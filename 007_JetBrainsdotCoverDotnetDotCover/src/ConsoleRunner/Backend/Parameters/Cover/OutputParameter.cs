using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover
{
  /// <summary>
  /// The file that a cover command writes its snapshot or report to.
  /// </summary>
  public class OutputParameter : PathParameter
  {
    public OutputParameter(IParametersBag bag, PathConverter pathConverter)
      : base(bag, pathConverter, "Output")
    {
    }
  }
}
