namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Three reranking modes coded 0 to 2; NoReranking is the default.
	/// </summary>
	public enum RerankingMode : sbyte {
		NoReranking = 0,
		DownShift = 1,
		TightTree = 2,
	}
}
