namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Counts the changes of a table's structure (its insets, its stripes' sizes and insets); a table's lookup gives it.
  /// </summary>
  public sealed class StructureCounter
  {
    public long Count { get; set; }
  }
}
