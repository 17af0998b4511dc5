/*
 * Lays out a single node as a subtree of its own and adds the connector that leads toward its
 * parent. PlaceSubtree reads the node's shape from the node shape provider and wraps it in a
 * rotated shape with the default modifications. It then bends a parent route according to two
 * inputs: the requested connector direction and the side of the target port constraint on the
 * node's incoming edge. CreateProcessor returns no processor, and DetermineChildConnectors assigns
 * nothing.
 */
using zaldaNia.Algorithms;

namespace zaldaNia.Layout.Tree
{
  /// <summary>
  /// Node placer that places a single node and connects it to its parent.
  /// </summary>
  public class LeafPlacer : INodePlacer {

    public LeafPlacer() {
    }

    [CanBeNull]
    public virtual IProcessor CreateProcessor([NotNull] GenericTreeLayouter layouter, [NotNull] LayoutGraph graph, [NotNull] Node currentRoot) {
      return null;
    }

    public virtual void DetermineChildConnectors([NotNull] Node localRoot, [NotNull] INodeMap connectorMap) {
    }

    [NotNull]
    public virtual GenericTreeLayouter.SubtreeShape PlaceSubtree([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LayoutGraph graph, [NotNull] Node localRoot, ConnectorDirection parentConnectorDirection) {
      GenericTreeLayouter.SubtreeShape nodeShape = (GenericTreeLayouter.SubtreeShape) nodeShapeProvider.Get(localRoot);
      RotatedSubtreeShape shape = new RotatedSubtreeShape(SubtreePlacer.Modifications.Default, nodeShape);
      ConnectorRouting.ParentRoute route = new ConnectorRouting.ParentRoute(shape, shape);
      // The connector shape is built once before any turns are added, and rebuilt after the route
      // has been extended.
      shape.UpdateConnectorShape();

      // Only the first incoming edge is consulted for a port constraint.
      Edge inEdge = localRoot.FirstInEdge;
      PortConstraint portConstraint = null;
      if (inEdge != null) {
        portConstraint = PortConstraint.GetTargetPortConstraint(graph, inEdge);
      }
      // A root has no incoming edge, and an edge may carry no constraint; both fall back to
      // PortSide.Any. Any matches no inner case, so only the final straight step is added.
      if (portConstraint == null) {
        portConstraint = PortConstraint.Create(PortSide.Any, false);
      }

      PortSide side = portConstraint.Side;
      // Example: direction Up with a South port turns down, then right, then adds Up(1) toward the
      // parent. North or Any with Up skips the turns and gets only Up(1).
      switch (parentConnectorDirection) {
        case ConnectorDirection.Up:
          switch (side) {
            case PortSide.South:
              route.TurnDown(0, true);
              route.TurnRight(0, true);
              break;
            case PortSide.East:
              route.TurnRight(0, true);
              break;
            case PortSide.West:
              route.TurnLeft(0, true);
              break;
          }
          route.Up(1);
          break;
        case ConnectorDirection.Right:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              break;
            case PortSide.South:
              route.TurnDown(0, true);
              break;
            case PortSide.West:
              route.TurnLeft(0, true);
              route.TurnUp(0, true);
              break;
          }
          route.Right(1);
          break;
        case ConnectorDirection.Down:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              route.TurnLeft(1, true);
              break;
            case PortSide.East:
              route.TurnRight(0, true);
              break;
            case PortSide.West:
              route.TurnLeft(0, true);
              break;
          }
          route.Down(1);
          break;
        case ConnectorDirection.Left:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              break;
            case PortSide.South:
              route.TurnDown(0, true);
              break;
            case PortSide.East:
              route.TurnRight(0, true);
              route.TurnUp(0, true);
              break;
          }
          route.Left(1);
          break;
      }

      // Bounds are recomputed after the route is finished so the returned shape includes the
      // connector.
      shape.UpdateConnectorShape();
      shape.UpdateBounds();
      return shape.ToSubtreeShape();
    }
  }
}
