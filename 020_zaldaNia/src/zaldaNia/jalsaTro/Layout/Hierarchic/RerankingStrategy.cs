/*
 * Chooses no reranking (0), DownShift (1) or TightTree (2).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum RerankingStrategy : sbyte
	{
		NoReranking,
		DownShift,
		TightTree
	}
}
