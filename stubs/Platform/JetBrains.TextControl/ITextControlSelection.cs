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

    /// <summary>The ranges selected, each from its anchor to the caret's side; setting them sets the range of the
    /// selection too and tells the IDE's side through the text control's transport.</summary>
    JetBrains.DataFlow.Property<EquatableList<Coords.TextControlPosRange>> Ranges { get; }

    /// <summary>Deletes the selected text of each range from the document, and leaves the caret where it started.</summary>
    void Delete();

    /// <summary>Whether more than one range is selected.</summary>
    bool IsDisjoint();
  }
}
