namespace qAP9
{
  public enum Hl51 : sbyte
  {
    Normal = 1,
  }
}
