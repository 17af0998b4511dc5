// Stand-in for the platform's caret of a text control: its offset in the document, moved with a placement in view.
namespace JetBrains.TextControl
{
  public interface ITextControlCaret
  {
    int Offset();

    void MoveTo(int offset, CaretVisualPlacement placement);
  }
}
