namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Counts the changes of a table's stripes (added, removed, moved) and of its location; a table's lookup gives it.
  /// </summary>
  public sealed class ChangeCounter
  {
    public long Count { get; set; }

    /// <summary>The count, as a table's node style compares it to see whether the table changed since it was drawn.</summary>
    public long GetModificationCount()
    {
      return Count;
    }
  }
}
