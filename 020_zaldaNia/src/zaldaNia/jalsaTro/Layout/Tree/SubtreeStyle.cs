namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the style of the subtrees.
  /// </summary>
  public enum SubtreeStyle : sbyte
  {
    /// <summary>
    /// Compact is 0 and so the default of an unset value.
    /// </summary>
    Compact = 0,
    Symmetric = 1,
  }
}
