namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the alignment of labels.
  /// </summary>
  public enum LabelAlignment : sbyte
  {
    /// <summary>
    /// The declaration order differs from the numeric order: by value it is Leading 1, Trailing 2,
    /// Justify 3, Centered 4. No member is 0, the default.
    /// </summary>
    Leading = 1,
    Centered = 4,
    Justify = 3,
    Trailing = 2,
  }
}
