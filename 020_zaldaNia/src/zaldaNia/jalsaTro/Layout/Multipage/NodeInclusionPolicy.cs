namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Specifies which nodes are considered.
  /// </summary>
  public enum NodeInclusionPolicy : sbyte
  {
    /// <summary>
    /// Ignore is 0 and so the default of an unset value.
    /// </summary>
    Ignore = 0,
    OriginalNodesOnly = 1,
    AllNodes = 2,
  }
}
