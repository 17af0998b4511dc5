/*
 * Declares a public enumeration whose only member, None, has the value zero.
 */
namespace qAP9
{
  public enum AlDt
  {
    None = 0,
  }
}
