/*
 * Declares an enumeration stored in a signed byte whose only member, Center, is zero.
 */
namespace qAP9
{
  public enum Dqzt : sbyte
  {
    Center = 0,
  }
}
