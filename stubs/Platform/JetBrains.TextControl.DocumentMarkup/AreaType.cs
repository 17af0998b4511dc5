// Stand-in for the platform's kinds of area that a highlighter covers: its exact range, whole lines, or its text's range.
namespace JetBrains.TextControl.DocumentMarkup
{
  public enum AreaType
  {
    EXACT_RANGE,
    LINES_IN_RANGE,
    CARET_LINE,
    TEXT_RANGE
  }
}
