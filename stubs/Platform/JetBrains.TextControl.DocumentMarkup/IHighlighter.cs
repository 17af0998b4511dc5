// Stand-in for the platform's highlighter of a range of a document, which code analysis puts on the issues it finds, with its tooltip.
using JetBrains.Util;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IHighlighter
  {
    TextRange Range { get; }

    /// <summary>What is shown when the mouse rests over its range; null for none.</summary>
    object ToolTip { get; }
  }
}
