/*
 * Reranking choice; NoReranking is zero, so the default means no reranking.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum RerankingMode : sbyte
  {
    NoReranking = 0,
    DownShift = 1,
    TightTree = 2,
  }
}
