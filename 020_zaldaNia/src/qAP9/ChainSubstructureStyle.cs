/*
 * Chain substructure style stored in an sbyte, either None (0) or Straight (1).
 */
namespace qAP9
{
  public enum ChainSubstructureStyle : sbyte
  {
    None = 0,
    Straight = 1,
  }
}
