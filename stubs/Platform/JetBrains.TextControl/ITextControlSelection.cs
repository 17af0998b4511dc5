// Stand-in for the platform's selection of a text control.
using JetBrains.Util;

namespace JetBrains.TextControl
{
  public interface ITextControlSelection
  {
    /// <summary>The selected range of the document; empty at the caret when nothing is selected.</summary>
    TextRange OneDocRangeWithCaret();

    void SetRange(TextRange range);

    void Collapse(SelectionEnd end);
  }
}
