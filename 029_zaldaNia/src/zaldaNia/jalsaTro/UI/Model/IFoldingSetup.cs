/*
 * Configures a folded group's local dummy node from its master node through a callback; the
 * Checked variant annotates every argument as non-null.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IFoldingSetup {
    void ConfigureFoldedNodesChecked([NotNull] INodeFoldingCallback callback, [NotNull] IFoldingView foldedGraph, [NotNull] INode dummyNode, [NotNull] INode masterNode);
    void ConfigureFoldedNodes(INodeFoldingCallback callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode);
  }
}
