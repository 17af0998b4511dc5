// Stand-in for the product's range of sibling nodes of a code model tree, from the first to the last.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public class TreeRange
  {
    public TreeRange(ITreeNode first, ITreeNode last)
    {
      First = first;
      Last = last;
    }

    public TreeRange(ITreeNode node) : this(node, node)
    {
    }

    public ITreeNode First { get; }
    public ITreeNode Last { get; }

    public bool IsEmpty => First == null;
  }
}
