/*
 * Declares a signed-byte enum whose only named value, Both, is 3.
 */
namespace qAP9
{
  public enum NeighborDirection : sbyte
  {
    Both = 3,
  }
}
