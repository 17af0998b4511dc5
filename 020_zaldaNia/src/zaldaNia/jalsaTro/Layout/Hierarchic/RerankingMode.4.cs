using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary> Internal enum to specify policy for reranking.</summary>
	public enum RerankingMode: sbyte
	{
		/// <summary>Specifies that <b>no reranking</b> is performed.</summary>
		NoReranking = 0,
		/// <summary>Local compaction.</summary>
		DownShift = 1,
		/// <summary>
		/// Repeated splitting of a large layer such that load is distributed to a lower layer and the upper layer becomes small.
		/// </summary>
		TightTree = 2
	}
}
