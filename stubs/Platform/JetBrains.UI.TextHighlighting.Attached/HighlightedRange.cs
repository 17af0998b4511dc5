// Stand-in for the platform's range of a text to highlight.
namespace JetBrains.UI.TextHighlighting.Attached
{
  public struct HighlightedRange
  {
    public HighlightedRange(int start, int length)
    {
      Start = start;
      Length = length;
    }

    public int Start { get; }

    public int Length { get; }
  }
}
