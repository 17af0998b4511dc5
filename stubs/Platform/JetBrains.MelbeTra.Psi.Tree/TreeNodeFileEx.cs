// Stand-in for the product's place of a node in its code model tree: the file it is in (the tree's top), and its range
// there, which the stand-ins' nodes don't know (nothing parses code: their trees are built by callers, without
// offsets), so it is the invalid range.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeFileEx
  {
    /// <summary>The file node above the node, or the node itself; null for a node of no file.</summary>
    public static IFile GetContainingFile(this ITreeNode node)
    {
      for (var current = node; current != null; current = current.Parent)
        if (current is IFile file)
          return file;
      return null;
    }

    public static TreeTextRange GetTreeTextRange(this ITreeNode node) => TreeTextRange.InvalidRange;
  }
}
