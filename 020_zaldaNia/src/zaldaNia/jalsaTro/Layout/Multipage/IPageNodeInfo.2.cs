using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage {

	/// <summary>
	/// Node handle for a node representative in a multipage drawing,
	/// providing information about the node's appearance and its purpose.
	/// </summary>
	public interface IPageNodeInfo {

		/// <returns>the node taken as basis for the representative within the multipage drawing</returns>
		Node RepresentedNode { get; }

		/// <returns>the page number of the page the node occurs in within the multi page drawing.</returns>
		int PageNo { get; }

		/// <summary>
		/// Typed as NodeType, while IEdgeProxyInfo.Type uses NodeRole; the two enums are different
		/// types.
		/// </summary>
		NodeType Type { get; }

		object Id { get; }

		/// <returns>the node referencing this node</returns>
		Node ReferencingNode { get; }
	}
}
