// Stand-in for the completion engine's match of an item's name by the text typed (an engine, not rebuilt): the indices
// of the name's characters that the typed text matched.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match
{
  public class MatchingResult
  {
    public MatchingResult(IEnumerable<int> matchedIndices)
    {
      MatchedIndices = new List<int>(matchedIndices);
    }

    public IList<int> MatchedIndices { get; }
  }
}
