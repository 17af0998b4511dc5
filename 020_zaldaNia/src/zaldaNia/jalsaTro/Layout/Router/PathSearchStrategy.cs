namespace zaldaNia.jalsaTro.Layout.Router
{
  /// <summary>
  /// Specifies the strategy of the path search.
  /// </summary>
  public enum PathSearchStrategy : sbyte
  {
    /// <summary>
    /// Adhoc is 0 and so the default. Values run from 0 to 3.
    /// </summary>
    Adhoc = 0,
    Shortpath = 1,
    Prefermiddle = 2,
    Balanced = 3,
  }
}
