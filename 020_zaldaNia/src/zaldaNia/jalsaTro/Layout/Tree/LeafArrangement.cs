namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies different leaf arrangement strategies for the tree layout algorithms.
  /// </summary>
  public enum LeafArrangement : sbyte
  {
    /// <summary>
    /// Leaves are stacked above each other below the parent's level.
    /// </summary>
    LeavesStacked = 0,
    /// <summary>
    /// Biased version of <see cref="LeavesStacked"/>. 
    /// All leaves are stacked above each other on the left side.
    /// </summary>
    LeavesStackedLeft = 1,
    /// <summary>
    /// Biased version of <see cref="LeavesStacked"/>.
    /// All leaves are stacked above each other on the right side.
    /// </summary>
    LeavesStackedRight = 2,
    /// <summary>
    /// Biased version of <see cref="LeavesStacked"/>.
    /// Leaves are stacked on the left and on the right side.
    /// </summary>
    LeavesStackedLeftAndRight = 3,
    /// <summary>
    /// All leaves are placed on the same layer.
    /// </summary>
    AllLeavesOnSameLayer = 4,
    /// <summary>
    /// All siblings are placed on the same layer.
    /// </summary>
    SiblingsOnSameLayer = 5
  }
}
