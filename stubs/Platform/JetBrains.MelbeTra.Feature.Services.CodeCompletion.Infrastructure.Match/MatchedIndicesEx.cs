// Stand-in for the completion engine's runs of matched indices: each run of consecutive indices as a range.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match
{
  public static class MatchedIndicesEx
  {
    public static IEnumerable<TextRange> GetRangesEnumerator(this IEnumerable<int> indices)
    {
      var start = -1;
      var end = -1;
      foreach (var index in indices.OrderBy(index => index))
      {
        if (index == end)
        {
          end++;
          continue;
        }
        if (start >= 0)
          yield return new TextRange(start, end);
        start = index;
        end = index + 1;
      }
      if (start >= 0)
        yield return new TextRange(start, end);
    }
  }
}
