/*
 * Declares an enumeration stored in a signed byte whose only member, Straight, has the value 3.
 */
namespace qAP9
{
  public enum Elug : sbyte
  {
    Straight = 3,
  }
}
