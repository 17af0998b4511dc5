namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Finds where an item stands in its owner's list, as the folding keeps its items apart by that index.
  /// </summary>
  internal static class IndexLookup
  {
    /// <summary>
    /// The index of the label among its owner's labels, or -1 if its owner doesn't list it.
    /// </summary>
    internal static int GetIndex(ILabel label)
    {
      int index = 0;
      foreach (ILabel ownerLabel in label.Owner.Labels)
      {
        if (ReferenceEquals(ownerLabel, label))
        {
          return index;
        }
        index++;
      }
      return -1;
    }

    /// <summary>
    /// The index of the bend among its edge's bends, or -1 if its edge doesn't list it.
    /// </summary>
    internal static int GetIndex(IBend bend)
    {
      int index = 0;
      foreach (IBend ownerBend in bend.Owner.Bends)
      {
        if (ReferenceEquals(ownerBend, bend))
        {
          return index;
        }
        index++;
      }
      return -1;
    }
  }
}
