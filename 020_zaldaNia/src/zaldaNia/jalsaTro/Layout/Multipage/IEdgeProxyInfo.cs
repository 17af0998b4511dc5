using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage {

	/// <summary>
	/// Provides information about the representative of an original graph
	/// edge in the multipage drawing.
	/// </summary>
	public interface IEdgeProxyInfo {
		object Id { get; }

		/// <summary>
		/// Uses NodeRole here, unlike the NodeType used by IPageNodeInfo.
		/// </summary>
		NodeRole Type { get; }

		Edge RepresentedEdge { get; }
	}
}
