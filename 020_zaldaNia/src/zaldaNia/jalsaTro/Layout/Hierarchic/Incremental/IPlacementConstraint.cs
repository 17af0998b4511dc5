namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// A placement constraint with a priority.
  /// </summary>
  public interface IPlacementConstraint
  {
    /// <summary>
    /// Gets or sets the priority of this constraint.
    /// </summary>
    int Priority { get; set; }
  }
}
