// Stand-in for the platform's ways of scrolling a text control to a position.
namespace JetBrains.TextControl
{
  public enum TextControlScrollType
  {
    MinimumScroll,
    CaretRightAfterVisible
  }
}
