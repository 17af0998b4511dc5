namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// The ranking strategy defines how the subgraphs are relatively positioned
	/// to each other.
	/// </summary>
	public enum FlowDirection : sbyte
	{
		/// <summary>
		/// The subgraphs are stacked vertically. Therefore, subgraphs are arranged in a top to bottom (default) fashion.
		/// </summary>
		TopToBottom = 0,

		/// <summary>
		/// Positions the subgraphs in a bottom to top order.
		/// </summary>
		BottomToTop = 2,

		/// <summary>
		/// The subgraphs are stacked horizontally. Therefore, the subgraphs
		/// are arranged in a left to right fashion.
		/// </summary>
		LeftToRight = 1,

		/// <summary>
		/// Positions the subgraphs in a right to left order.
		/// </summary>
		RightToLeft = 3,

		/// <summary>
		/// Analyzes the graph structure to decide whether a vertical or a horizontal layout should be used.
		/// </summary>
		AutoDetect = 5,

		/// <summary>
		/// No ranking strategy is applied.
		/// </summary>
		None = -1
	}

	/// <summary>
	/// Determines the layouting style of the subgraphs.
	/// </summary>
	public enum LayoutStyle : sbyte
	{
		/// <summary>
		/// Use an orthogonal layout for the subgraphs.
		/// </summary>
		Orthogonal = 0,

		/// <summary>
		/// Use an octilinear layout for the subgraphs.
		/// </summary>
		Octilinear = 4,

		/// <summary>
		/// Use a straight-line layout for the subgraphs.
		/// </summary>
		Straightline = 1,

		/// <summary>
		/// Use an organic layout for the subgraphs.
		/// </summary>
		Organic = 3,

		/// <summary>
		/// The style is chosen automatically.
		/// </summary>
		Automatic = 2
	}



	/// <summary>
	/// None of these members carry XML comments, only plain lines. Single is 0 and is the default
	/// value.
	/// </summary>
	public enum PartitionMode : sbyte
	{
		/// All subgraphs are weakly connected with each other.
		Single = 0,

		/// Every subgraph is connected.
		Connected = 1,

		/// Every subgraph is either connected or may contain arbitrarily many isolated nodes,
		/// nodes that do not have any incident edges.
		Clustering = 2,

		/// The subgraph partition is configured manually.
		Customized = 3
	}

    /// <summary>
    /// No member is 0 or 1. default(OrderingMode) and an uninitialized field therefore hold an
    /// unnamed value.
    /// </summary>
    public enum OrderingMode : sbyte {
        /// <summary>
        /// (no comment needed)
        /// </summary>
        Barycenter = 2,
        FromSketch = 3
    }
}
