namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies how the root of the tree is selected.
  /// </summary>
  public enum RootSelectionMode : sbyte
  {
    /// <summary>
    /// DirectedRoot is 0 and so the default. Values run from 0 to 2.
    /// </summary>
    DirectedRoot = 0,
    CenterRoot = 1,
    WeightedCenterRoot = 2,
  }
}
