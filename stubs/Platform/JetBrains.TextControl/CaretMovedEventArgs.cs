// Stand-in for the platform's news of a text control's caret moved: from which position to which.
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl
{
  public class CaretMovedEventArgs
  {
    public CaretMovedEventArgs(ITextControl textControl, ITextControlPos oldPosition, ITextControlPos newPosition)
    {
      TextControl = textControl;
      OldPosition = oldPosition;
      NewPosition = newPosition;
    }

    public ITextControl TextControl { get; }

    public ITextControlPos OldPosition { get; }

    public ITextControlPos NewPosition { get; }
  }
}
