/*
 * Declares how callers record placement constraints between objects given by id. A second object
 * can be placed below, above or in the same layer as a reference object, and a single object can
 * be placed at the top or bottom. Each call returns an IPlacementConstraint whose Priority can
 * then be set.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Creates placement constraints between nodes.
  /// </summary>
  public interface IPlacementConstraintFactory
  {
    object Memento { get; }

    void Dispose();

    IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId);

    IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);

    /// <summary>
    /// Each longer overload adds one trailing int: first a minimum distance, then a weight.
    /// </summary>
    IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);

    IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId);

    IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);

    IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);

    IPlacementConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);

    IPlacementConstraint AddPlaceNodeAtTopConstraint(object nodeId);

    IPlacementConstraint AddPlaceNodeAtBottomConstraint(object nodeId);

    /// <summary>
    /// Takes a single id, the same kind of object the add methods accept.
    /// </summary>
    void RemoveConstraints(object nodeId);
  }
}
