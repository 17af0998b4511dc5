// Stand-in for the platform's presenter of the nodes of a tree built from a tree structure: it presents a node's item,
// and lets the node go.
namespace JetBrains.Application.AbstractTreeBuilder
{
  public interface ITreeStructurePresenter
  {
    void UpdateNode(IAbstractTreeNode node, object item);

    void DisposeNode(IAbstractTreeNode node, object item);
  }
}
