namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// This enum describes the built-in reranking mechanisms.
	/// </summary>
	public enum RerankingMode : sbyte {
		/// <summary>
		/// No reranking is performed.
		/// </summary>
	    NoReranking = 0,
	    /// <summary>
	    /// The reranking values are exclusive, not flags.
	    /// </summary>
	    DownShift = 1,
	    TightTree = 2
	}
}
