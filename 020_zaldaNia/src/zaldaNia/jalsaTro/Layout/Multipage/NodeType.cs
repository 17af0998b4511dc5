namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Kinds of a node in a multipage hierarchy
	/// </summary>
	public enum NodeType : sbyte
	{
		/// <summary>
		/// A normal node, i.e., a node of the original graph that does not reference a group
		/// </summary>
		Normal = 0,

		/// <summary>
		/// A node spanning a pagebreak, referenced by proxyReferences
		/// </summary>
		Group = 1,

		/// <summary>
		/// A proxy for a group node.
		/// </summary>
		Proxy = 2,

		/// <summary>
		/// A node that references another (proxy) node that is represented in another level by a proxy.
		/// In this scenario a proxy of the referenced node is used as the opposite node for adjacent edges
		/// that go to the referenced node on another level.
		/// </summary>
		ProxyReference = 3,

		/// <summary>
		/// A connector node, i.e., a node that is present on a level, but neither a an original node
		/// nor part of the proxy-hierarchy.
		/// </summary>
		Connector = 4
	}
}
