// Stand-in for the platform's range of a tree node's text that a quick search highlights: where it starts and how long
// it is.
namespace JetBrains.Application.UI.TreeModels
{
  public struct HighlightedRange
  {
    public HighlightedRange(int startOffset, int length)
    {
      StartOffset = startOffset;
      Length = length;
    }

    public int StartOffset { get; }

    public int Length { get; }
  }
}
