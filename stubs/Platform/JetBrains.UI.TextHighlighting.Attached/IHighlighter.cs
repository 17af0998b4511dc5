// Stand-in for the platform's highlighter of the matching parts of texts shown in a view.
using System.Collections.Generic;
namespace JetBrains.UI.TextHighlighting.Attached
{
  public interface IHighlighter
  {
    IList<HighlightedRange> GetHighlightedRanges(object element, string text);
  }
}
