/*
 * Declares an enumeration stored in a signed byte whose only member, None, has the value 6.
 */
namespace qAP9
{
  public enum FlCn : sbyte
  {
    None = 6,
  }
}
