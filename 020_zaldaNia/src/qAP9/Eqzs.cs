/*
 * Declares an enumeration stored in a signed byte whose only member, Orthogonal, is zero.
 */
namespace qAP9
{
  public enum Eqzs : sbyte
  {
    Orthogonal = 0,
  }
}
