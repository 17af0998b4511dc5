// Stand-in for the platform's highlighter whose ranges a function gives.
using System;
using System.Collections.Generic;
namespace JetBrains.UI.TextHighlighting.Attached
{
  public sealed class DelegateHighlighter : IHighlighter
  {
    private readonly Func<object, string, IList<HighlightedRange>> myGetRanges;

    public DelegateHighlighter(Func<object, string, IList<HighlightedRange>> getRanges)
    {
      myGetRanges = getRanges;
    }

    public IList<HighlightedRange> GetHighlightedRanges(object element, string text) => myGetRanges(element, text);
  }
}
