/*
 * Folding setup hook that receives a node editor, the folded graph, and a dummy node paired with
 * its master node.
 */
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IFoldedGraphSetup
	{
		void InitializeFolding( INodeEditor callback, IFoldedGraph foldedGraph, INode dummyNode, INode masterNode );
		/// <summary>
		/// Same parameters as InitializeFolding, but every one is annotated non-null.
		/// </summary>
		void InitializeFolding2([zaldaNia.Support.Annotations.NotNull] INodeEditor callback, [zaldaNia.Support.Annotations.NotNull] IFoldedGraph foldedGraph, [zaldaNia.Support.Annotations.NotNull] INode dummyNode, [zaldaNia.Support.Annotations.NotNull] INode masterNode );
	}
}
