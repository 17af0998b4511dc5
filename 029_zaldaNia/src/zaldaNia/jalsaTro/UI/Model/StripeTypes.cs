namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The types of stripes in a table.
  /// </summary>
  [System.Flags]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public enum StripeTypes
  {
    /// <summary>
    /// Rows.
    /// </summary>
    Row = 1,
    /// <summary>
    /// Columns.
    /// </summary>
    Column = 2,
    /// <summary>
    /// Rows and columns.
    /// </summary>
    All = Row | Column,
    /// <summary>
    /// No stripes.
    /// </summary>
    None = 0,
  }
}
