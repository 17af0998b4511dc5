// Stand-in for the platform's scrolling of a text control.
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl
{
  public interface ITextControlScrolling
  {
    void ScrollTo(ITextControlPos position, TextControlScrollType scrollType);
  }
}
