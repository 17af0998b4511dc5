/*
 * Signed-byte selector in which Both equals Predecessor plus Successor, 1 + 2 = 3.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public enum NeighborDirection : sbyte
  {
    Predecessor = 1,
    Successor = 2,
    Both = 3,
  }
}
