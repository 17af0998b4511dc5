using JetBrains.dotCover.ConsoleRunner.Backend.Commands;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag
{
  /// <summary>
  /// The values given to a run by name. A value that is read counts as used.
  /// </summary>
  public interface IParametersBag
  {
    /// <summary>
    /// False when the name was not given; a name given without a value gives true and null.
    /// </summary>
    bool TryGetValue(string name, out string value);

    /// <summary>
    /// Warns of each value that was given and never read.
    /// </summary>
    void ReportUnusedParameters(IMessageWriter messageWriter);
  }
}
