/*
 * Enumerates three reranking modes as sbyte values 0–2.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum RerankingMode:sbyte{
		NoReranking=0,
		DownShift=1,
		TightTree=2
	}

}
