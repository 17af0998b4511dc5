/*
 * Extends WVYw with a single parameterless member that returns a VVY4.
 */
namespace qAP9
{
  internal interface FVuA : WVYw
  {
    VVY4 eu();
  }
}
