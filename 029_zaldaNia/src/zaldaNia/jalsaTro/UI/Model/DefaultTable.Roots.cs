namespace zaldaNia.jalsaTro.UI.Model
{
  public partial class DefaultTable
  {
    /// <summary>
    /// Marks the invisible root row and root column of a table, which can't be removed, moved or resized.
    /// </summary>
    internal interface IRootStripe
    {
    }
  }
}
