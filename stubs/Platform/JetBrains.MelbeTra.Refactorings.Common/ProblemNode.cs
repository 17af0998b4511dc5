// Stand-in for the refactoring engine's node of a problem that a refactoring found in the code (the engine is not
// rebuilt): the code's node, and its presentation.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class ProblemNode
  {
    public ProblemNode(ITreeNode treeNode)
    {
      TreeNode = treeNode;
      Presentation = new ProblemNodePresentation(this);
    }

    public ITreeNode TreeNode { get; }

    public ProblemNodePresentation Presentation { get; protected set; }
  }
}
