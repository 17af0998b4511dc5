namespace zaldaNia.jalsaTro.Layout.Multipage {
	/// <summary>
	/// Different types of original, proxy or connector nodes that may occur in the multipage drawing.
	/// </summary>
	public enum NodeRole : sbyte {
		/// <summary>
		/// Normal is 0, so an unset role reads as Normal.
		/// </summary>
		Normal = 0,
		Connector = 1,
		ProxyReference = 2,
		Proxy = 3
	}
}
