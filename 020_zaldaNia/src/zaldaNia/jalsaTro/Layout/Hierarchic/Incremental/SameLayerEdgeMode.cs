namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Specifies how sublayering is solved.
	/// </summary>
	public enum SameLayerEdgeMode : sbyte {
		/// <summary>
		/// Never perform sub layering
		/// </summary>
	    Never = 0,
        /// <summary>
        /// These values are exclusive, not flags.
        /// </summary>
        ConsiderForSelfLoops = 1,
        ConsiderForDrawing = 2,
        ConsiderForRouting = 3
    }
}
