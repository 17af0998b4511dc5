namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Handles the result of a multi-page layout.
  /// </summary>
  public interface IMultipageResultHandler
  {
    /// <summary>
    /// This is the only member, so the whole result arrives in a single call.
    /// </summary>
    void HandleResult(hqfeijalflnkjoq result);
  }
}
