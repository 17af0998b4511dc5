namespace qAP9
{
  public enum Dhh4 : sbyte
  {
    Both = 3,
  }
}
