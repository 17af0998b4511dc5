/*
 * Chains parameter bags: a lookup tries this bag first, then the one beneath, and unused names are
 * reported down the whole chain.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag
{
  /// <summary>
  /// Its own values first, then those of the bag beneath it, if any.
  /// </summary>
  public class CommandLineParametersBag : IParametersBag
  {
    private readonly KeyValueConsumableBag<string> myValues;
    private readonly IParametersBag myBeneath;

    public CommandLineParametersBag(KeyValueConsumableBag<string> values, IParametersBag beneath)
    {
      myValues = values;
      myBeneath = beneath;
    }

    public bool TryGetValue(string name, out string value)
    {
      // A hit here marks the name consumed, so a name in both bags is read from this one while the
      // lower copy stays unconsumed and gets a warning.
      if (myValues.TryConsume(name, out value))
        return true;
      value = null;
      return myBeneath != null && myBeneath.TryGetValue(name, out value);
    }

    public void ReportUnusedParameters(IMessageWriter messageWriter)
    {
      foreach (var key in myValues.UnconsumedKeys)
        messageWriter.WriteWarning($"Parameter '{key}' is not used");
      myBeneath?.ReportUnusedParameters(messageWriter);
    }
  }
}
