// Stand-in for the completion engine's item of a lookup with its match by the text typed and the session's multiplier
// at which it came.
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.LookupItems
{
  public class MatchedLookupItem
  {
    public MatchedLookupItem(ILookupItem lookupItem, MatchingResult match, int multiplier)
    {
      LookupItem = lookupItem;
      Match = match;
      Multiplier = multiplier;
    }

    public ILookupItem LookupItem { get; }

    /// <summary>Null for an item that the text typed doesn't filter.</summary>
    public MatchingResult Match { get; }

    public int Multiplier { get; }
  }
}
