namespace qAP9
{
  public enum FlcQ : sbyte
  {
    None = 0,
    Straight = 1,
  }
}
