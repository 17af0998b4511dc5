/*
 * Signed-byte choice of how circular layout forms subgraphs; BccCompact is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
  public enum CircularSubgraphMode : sbyte
  {
    BccCompact = 0,
    BccIsolated = 1,
    CircularCustomGroups = 2,
    SingleCycle = 3,
  }
}
