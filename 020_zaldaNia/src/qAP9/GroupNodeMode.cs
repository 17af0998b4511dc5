/*
 * Declares an sbyte enum with a single member, Normal, explicitly valued 1.
 */
namespace qAP9
{
  public enum GroupNodeMode : sbyte
  {
    Normal = 1,
  }
}
