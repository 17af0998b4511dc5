// Stand-in for the platform's unit of a text control's visual line numbers (from zero); with no folding here, a text
// control's line is its document's line.
namespace JetBrains.TextControl
{
  public struct TextControlLine
  {
  }
}
