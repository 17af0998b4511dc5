// Stand-in for the platform's highlighter of a range of a document, which code analysis puts on the issues it finds.
using JetBrains.Util;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IHighlighter
  {
    TextRange Range { get; }
  }
}
