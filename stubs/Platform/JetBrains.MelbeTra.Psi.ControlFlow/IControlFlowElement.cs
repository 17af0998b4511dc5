// Stand-in for the product's element of a control flow graph: the node of code it stands for, and the element of a
// node below it.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  public interface IControlFlowElement
  {
    ITreeNode SourceElement { get; }

    /// <summary>The element of the node, in this element or below it; null when there is none.</summary>
    IControlFlowElement FindByNode(ITreeNode node);
  }
}
