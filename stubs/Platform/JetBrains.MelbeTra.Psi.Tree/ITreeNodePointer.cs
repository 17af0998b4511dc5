// Stand-in for the product's pointer to a node of a code model tree, which finds the node again after edits (null once
// it is gone).
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ITreeNodePointer<out T> where T : ITreeNode
  {
    T GetTreeNode();

    /// <summary>The source file of the node; null once it is gone.</summary>
    JetBrains.MelbeTra.Psi.IPsiSourceFile SourceFile { get; }
  }
}
