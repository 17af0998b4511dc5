// Stand-in for the product's range of offsets in the text of a code model tree.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public readonly struct TreeTextRange
  {
    public TreeTextRange(int startOffset, int endOffset)
    {
      StartOffset = startOffset;
      EndOffset = endOffset;
    }

    public int StartOffset { get; }

    public int EndOffset { get; }

    /// <summary>No range: that of a node whose place isn't known.</summary>
    public static readonly TreeTextRange InvalidRange = new TreeTextRange(-1, -1);
  }
}
