using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// <summary>
  /// Specifies which elements are affected.
  /// </summary>
  public enum SelectionScope : sbyte
  {
    /// <summary>
    /// All elements are affected.
    /// </summary>
    All = 0,

    /// <summary>
    /// Mainly the selected elements are affected.
    /// </summary>
    MainlySelection = 1,

    /// <summary>
    /// Only the selected elements are affected.
    /// This mode is a stricter version of <see cref="MainlySelection"/>.
    /// </summary>
    OnlySelection = 2
  }
}
