// Stand-in for the IDE's model of a range of a text (the IDE's UI, not rebuilt).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextRange
  {
    public BeTextRange(int startOffset, int endOffset)
    {
      StartOffset = startOffset;
      EndOffset = endOffset;
    }

    public int StartOffset { get; }

    public int EndOffset { get; }
  }
}
