using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using SubtreeShape = global::TreeLayouter.SubtreeShape;

namespace zaldaNia.jalsaTro.Layout.Tree {
  /// <summary>
  /// Places the children of a node in a single row or column beside a separating line
  /// and aligns the node itself with respect to its children.
  /// </summary>
  public class TreeLayouter : LayoutStageBase, ITreeLayouter, ICloneable {
    private const int HORIZONTAL_DOWNWARD = 0;
    private const int VERTICAL_TO_LEFT = 1;
    private const int HORIZONTAL_UPWARD = 2;
    private const int VERTICAL_TO_RIGHT = 3;

    private double levelDistance;
    private double nodeDistance;
    private sbyte childPlacement;
    private sbyte rootAlignment = 1;
    private sbyte routingStyle = 1;

    /// <summary>
    /// Creates a new instance that places the children of a node in a row below it,
    /// centers the node with respect to its children and uses distances of <c>40</c>.
    /// </summary>
    public TreeLayouter()
      : this(ElbowStyle.HorizontalDownward, PortAnchorMode.Center, TreeEdgeStyle.Orthogonal, 40, 40) {
    }

    /// <summary>
    /// Creates a new instance with center alignment of the root node with respect to its 
    /// children and the specified values for the child placement and the distances.
    /// </summary> 
    /// <param name="childPlacement">Determines how the children of a node are placed.</param>
    /// <param name="verticalDistance">The vertical distance.</param>
    /// <param name="horizontalDistance">The horizontal distance.</param>
    /// <seealso cref="VerticalDistance">VerticalDistance</seealso>
    /// <seealso cref="HorizontalDistance">HorizontalDistance</seealso>
    public TreeLayouter(ElbowStyle childPlacement, double verticalDistance, double horizontalDistance)
      : this(childPlacement, PortAnchorMode.Center, TreeEdgeStyle.Orthogonal, verticalDistance, horizontalDistance) {
    }

    /// <summary>
    /// Creates a new instance with the specified values for child placement, root alignment 
    /// and the distances.
    /// </summary> 
    /// <param name="childPlacement">Determines how the children of a node are placed.</param>
    /// <param name="rootAlignment">Determines the root alignment with respect to the children.</param>
    /// <param name="verticalDistance">The vertical distance.</param>
    /// <param name="horizontalDistance">The horizontal distance.</param>
    /// <seealso cref="VerticalDistance">VerticalDistance</seealso>
    /// <seealso cref="HorizontalDistance">HorizontalDistance</seealso>
    public TreeLayouter(ElbowStyle childPlacement, PortAnchorMode rootAlignment, double verticalDistance, double horizontalDistance)
      : this(childPlacement, rootAlignment, TreeEdgeStyle.Orthogonal, verticalDistance, horizontalDistance) {
    }

    /// <summary>
    /// Creates a new instance with the specified values for child placement, root node 
    /// alignment, edge routing and distances.
    /// </summary> 
    /// <param name="childPlacement">Determines how the children of a node are placed.</param>
    /// <param name="rootAlignment">Determines the root alignment with respect to the children.</param>
    /// <param name="routingStyle">Determines how the edges are routed.</param>
    /// <param name="verticalDistance">The vertical distance.</param>
    /// <param name="horizontalDistance">The horizontal distance.</param>
    /// <seealso cref="VerticalDistance">VerticalDistance</seealso>
    /// <seealso cref="HorizontalDistance">HorizontalDistance</seealso>
    public TreeLayouter(ElbowStyle childPlacement, PortAnchorMode rootAlignment, TreeEdgeStyle routingStyle,
                                double verticalDistance, double horizontalDistance) {
      this.childPlacement = (sbyte)childPlacement;
      this.rootAlignment = (sbyte)rootAlignment;
      this.routingStyle = (sbyte)routingStyle;
      this.levelDistance = verticalDistance;
      this.nodeDistance = horizontalDistance;
    }

    /// <summary>
    /// Places the children of <paramref name="localRoot"/>, aligns the root with them,
    /// routes the edges to the children and returns the resulting shape of the subtree.
    /// </summary>
    protected override SubtreeShape BuildSubtreeShape(Node localRoot, ConnectorDirection parentConnectorDirection) {
      SubtreeShape subtreeShape;
      INodeLayout localRootLayout = graph.GetLayout(localRoot);

      // A leaf keeps only its own node shape; no children are placed and no edges are routed.
      if (localRoot.OutDegree == 0) {
        subtreeShape = CreateRootNodeShape(localRoot);
      } else {
        SubtreeShape childrenShape = null;
        subtreeShape = CreateRootNodeShape(localRoot);
        var rootBounds = subtreeShape.Bounds;

        int middleIndex;
        // Index of the middle child, or of the left/upper of the two middle children when the
        // count is even. Example: 5 children give 2, 4 children give 1, so children 1 and 2 are
        // averaged.
        if (localRoot.OutDegree % 2 == 1) {
          middleIndex = (localRoot.OutDegree - 1) / 2;
        } else {
          middleIndex = localRoot.OutDegree / 2 - 1;
        }
        bool isEvenNumberOfChildren = localRoot.OutDegree % 2 == 0;

        if (childPlacement == HORIZONTAL_UPWARD || childPlacement == HORIZONTAL_DOWNWARD) {
          //children are placed in a row on one side of a horizontal level line
          PiecewiseFunction levelLine = new PiecewiseFunction(double.MinValue, double.MaxValue, 0d);
          bool placeBelow = childPlacement == HORIZONTAL_DOWNWARD;
          PiecewiseFunction rightBorder = null;
          double medianConnectorX = 0d;
          int index = 0;

          if (placeBelow) {
            // Shifts the root so its bottom border lies half the level distance above the line at
            // y = 0.
            subtreeShape.Move(0.0d, subtreeShape.GetBorderLine(2).MinimumGapTo(levelLine) - levelDistance * 0.5d);
          } else {
            // Shifts the root so its top border lies half the level distance below the line.
            subtreeShape.Move(0.0d, -levelLine.MinimumGapTo(subtreeShape.GetBorderLine(0)) + levelDistance * 0.5d);
          }

          double minSourceY = graph.GetCenterY(localRoot);
          double maxSourceY = minSourceY;
          for (Edge outEdge = localRoot.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
            SubtreeShape childShape = GetSubtreeShape(outEdge.Target);
            Point2D sourcePoint = graph.GetSourcePoint(outEdge);
            if (minSourceY > sourcePoint.Y) {
              minSourceY = sourcePoint.Y;
            }
            if (maxSourceY < sourcePoint.Y) {
              maxSourceY = sourcePoint.Y;
            }

            if (placeBelow) {
              // Shifts the child so its top border lies half the level distance below the line,
              // putting the root and the children a full level distance apart.
              childShape.Move(0.0d, -levelLine.MinimumGapTo(childShape.GetBorderLine(0)) + levelDistance * 0.5d);
            } else {
              childShape.Move(0.0d, childShape.GetBorderLine(2).MinimumGapTo(levelLine) - levelDistance * 0.5d);
            }
            // Extends the child's connector to the level line at y = 0, where the routed edge
            // bends.
            childShape.AddConnectorSegment(childShape.ConnectorX, childShape.ConnectorY, childShape.ConnectorX, 0.0d);

            //place the child right of its predecessors
            if (rightBorder != null) {
              // Each child is pushed right until its left border keeps the node distance from the
              // combined right border of all earlier children. The gap is measured against the
              // borders, so subtrees of uneven height may interlock.
              childShape.Move(-rightBorder.MinimumGapTo(childShape.GetBorderLine(3)) + nodeDistance, 0.0d);
              // The right border only grows by taking the minimum with each new child, so it
              // always covers every child placed so far.
              rightBorder.ApplyMinimum(childShape.GetBorderLine(1));
            } else {
              rightBorder = childShape.GetBorderLine(1);
            }

            if (childrenShape != null) {
              childrenShape.AddUnion(childShape);
            } else {
              childrenShape = childShape;
            }

            // For an odd count this takes the middle child's connector. For an even count it
            // averages the two middle ones. Example: connectors at 10 and 30 give 20.
            if (index == middleIndex) {
              medianConnectorX = childShape.ConnectorX;
            } else if (isEvenNumberOfChildren && index == middleIndex + 1) {
              medianConnectorX += childShape.ConnectorX;
              medianConnectorX *= 0.5d;
            }
            ClearEdgeLayout(localRootLayout, childShape, outEdge);
            index++;
          }

          //apply movement for parent node
          double dx = 0d;
          double dy = 0d;
          // Root alignment codes: 0 and 7 put the root left of the children, 5 and 6 put it right
          // of them, 1 aligns the left edges, 3 aligns with the median connector, 4 aligns the
          // right edges, and any other value centers the root over the children's extent. Codes 6
          // and 7 also shift the root vertically.
          switch (rootAlignment) {
            case 0:
              // Example: children start at x = 100, the root ends at 80 and the node distance is
              // 40, so dx = 100 - 80 - 40 = -20, which leaves the root 40 left of the first child.
              dx = childrenShape.MinX - rootBounds.MaxX - nodeDistance;
              break;
            case 1:
              dx = childrenShape.MinX - rootBounds.X;
              break;
            case 3:
              dx = medianConnectorX - rootBounds.CenterX;
              break;
            case 4:
              dx = childrenShape.MaxX - rootBounds.MaxX;
              break;
            case 5:
              dx = childrenShape.MaxX - rootBounds.MinX + nodeDistance;
              break;
            case 6:
              dx = childrenShape.MaxX - rootBounds.MinX + nodeDistance;
              dy = GetRootOffsetY(graph.GetCenterY(localRoot), minSourceY, maxSourceY);
              break;
            case 7:
              dx = childrenShape.MinX - rootBounds.MaxX - nodeDistance;
              dy = GetRootOffsetY(graph.GetCenterY(localRoot), minSourceY, maxSourceY);
              break;
            default:
              dx = (childrenShape.MaxX + childrenShape.MinX) * 0.5d - rootBounds.CenterX;
              break;
          }
          // The root is moved before the union so that the children's shape, already positioned,
          // stays where it is.
          subtreeShape.Move(dx, dy);
          subtreeShape.AddUnion(childrenShape);
        } else {
          //children are placed in a column on one side of a vertical level line
          PiecewiseFunction levelLine = new PiecewiseFunction(double.MinValue, double.MaxValue, 0d);
          bool placeLeft = childPlacement == VERTICAL_TO_LEFT;
          PiecewiseFunction bottomBorder = null;
          double medianConnectorY = 0d;
          int index = 0;

          if (placeLeft) {
            // Mirrors the row case along x: the root ends half the node distance right of the
            // vertical line at x = 0, and the children go to the left of it.
            subtreeShape.Move(-levelLine.MinimumGapTo(subtreeShape.GetBorderLine(3)) + nodeDistance * 0.5d, 0.0d);
          } else {
            subtreeShape.Move(subtreeShape.GetBorderLine(1).MinimumGapTo(levelLine) - nodeDistance * 0.5d, 0.0d);
          }

          double minSourceX = graph.GetCenterX(localRoot);
          double maxSourceX = minSourceX;
          for (Edge outEdge = localRoot.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
            SubtreeShape childShape = GetSubtreeShape(outEdge.Target);
            Point2D sourcePoint = graph.GetSourcePoint(outEdge);
            if (minSourceX > sourcePoint.X) {
              minSourceX = sourcePoint.X;
            }
            if (maxSourceX < sourcePoint.X) {
              maxSourceX = sourcePoint.X;
            }

            if (placeLeft) {
              // Shifts the child so its right border lies half the node distance left of the line.
              childShape.Move(childShape.GetBorderLine(1).MinimumGapTo(levelLine) - nodeDistance * 0.5d, 0.0d);
            } else {
              childShape.Move(-levelLine.MinimumGapTo(childShape.GetBorderLine(3)) + nodeDistance * 0.5d, 0.0d);
            }
            // Extends the child's connector horizontally to the level line at x = 0.
            childShape.AddConnectorSegment(childShape.ConnectorX, childShape.ConnectorY, 0.0d, childShape.ConnectorY);

            //place the child below its predecessors
            if (bottomBorder != null) {
              // Children are stacked downwards, keeping the level distance between the bottom
              // border of the earlier children and the top border of the new child.
              double gap = bottomBorder.MinimumGapTo(childShape.GetBorderLine(0));
              childShape.Move(0.0d, -gap + levelDistance);
              bottomBorder.ApplyMinimum(childShape.GetBorderLine(2));
            } else {
              bottomBorder = childShape.GetBorderLine(2);
            }

            if (childrenShape != null) {
              childrenShape.AddUnion(childShape);
            } else {
              childrenShape = childShape;
            }

            if (index == middleIndex) {
              medianConnectorY = childShape.ConnectorY;
            } else if (isEvenNumberOfChildren && index == middleIndex + 1) {
              medianConnectorY += childShape.ConnectorY;
              medianConnectorY *= 0.5d;
            }
            ClearEdgeLayout(localRootLayout, childShape, outEdge);
            index++;
          }

          //apply movement for parent node
          double dx = 0d;
          double dy = 0d;
          // Same alignment codes as in the row case, with the roles of x and y and of the two
          // distances swapped.
          switch (rootAlignment) {
            case 0:
              dy = childrenShape.MinY - rootBounds.MaxY - levelDistance;
              break;
            case 1:
              dy = childrenShape.MinY - rootBounds.Y;
              break;
            case 3:
              dy = medianConnectorY - rootBounds.CenterY;
              break;
            case 4:
              dy = childrenShape.MaxY - rootBounds.MaxY;
              break;
            case 5:
              dy = childrenShape.MaxY - rootBounds.MinY + levelDistance;
              break;
            case 6:
              dy = childrenShape.MaxY - rootBounds.MinY + levelDistance;
              dx = GetRootOffsetX(graph.GetCenterX(localRoot), minSourceX, maxSourceX);
              break;
            case 7:
              dy = childrenShape.MinY - rootBounds.MaxY - levelDistance;
              dx = GetRootOffsetX(graph.GetCenterX(localRoot), minSourceX, maxSourceX);
              break;
            default:
              dy = (childrenShape.MaxY + childrenShape.MinY) * 0.5d - rootBounds.CenterY;
              break;
          }
          subtreeShape.Move(dx, dy);
          subtreeShape.AddUnion(childrenShape);
        }

        //route the edges to the children
        for (Edge outEdge = localRoot.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
          SubtreeShape childShape = GetSubtreeShape(outEdge.Target);
          ApplyEdgeRouting(localRootLayout, childShape, outEdge);
          subtreeShape.AddEdgeSegments(graph, outEdge);
        }
      }

      // Port constraints apply only to a node that has a parent edge. The first incoming edge is
      // taken as the parent edge.
      if (localRoot.FirstInEdge != null) {
        IEdgeLayout parentEdgeLayout = graph.GetLayout(localRoot.FirstInEdge);
        ApplyPortConstraints(graph, localRoot, localRootLayout, subtreeShape, localRoot.FirstInEdge,
            parentEdgeLayout, (sbyte)parentConnectorDirection);
      }
      return subtreeShape;
    }

    /// <summary>
    /// Calculates the vertical root offset for children placed in a row.
    /// </summary>
    private double GetRootOffsetY(double centerY, double minY, double maxY) {
      // With routing style 1 the root is moved by its negated center coordinate. The other styles
      // use the outermost source port on the side facing the children.
      if (routingStyle == 1) {
        return -centerY;
      }
      switch (childPlacement) {
        case HORIZONTAL_DOWNWARD:
          return -maxY;
        case HORIZONTAL_UPWARD:
          return -minY;
        default:
          return -centerY;
      }
    }

    /// <summary>
    /// Calculates the horizontal root offset for children placed in a column.
    /// </summary>
    private double GetRootOffsetX(double centerX, double minX, double maxX) {
      if (routingStyle == 1) {
        return -centerX;
      }
      switch (childPlacement) {
        case VERTICAL_TO_LEFT:
          return -minX;
        case VERTICAL_TO_RIGHT:
          return -maxX;
        default:
          return -centerX;
      }
    }

    /// <summary>
    /// Adjusts the connector of the subtree according to the port constraint of the edge
    /// that connects the subtree with its parent.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="localRoot">The root of the subtree.</param>
    /// <param name="rootLayout">The layout of the root of the subtree.</param>
    /// <param name="subtreeShape">The shape of the subtree.</param>
    /// <param name="parentEdge">The edge connecting the subtree with its parent.</param>
    /// <param name="parentEdgeLayout">The layout of <paramref name="parentEdge"/>.</param>
    /// <param name="direction">The direction of the connector.</param>
    protected virtual void ApplyPortConstraints(LayoutGraph graph, Node localRoot, INodeLayout rootLayout, SubtreeShape subtreeShape,
                                                Edge parentEdge, IEdgeLayout parentEdgeLayout, sbyte direction) {
      // Directions -2 and -1 leave the connector unchanged; GetChildDirection returns -2 when
      // routing style is 3.
      if (direction == -2 || direction == -1) {
        return;
      }
      PortConstraint portConstraint = PortConstraint.GetTargetPortConstraint(graph, parentEdge);
      // A missing constraint is treated as PortSide.Any, so none of the side checks below match
      // and only the direction-specific extra points are added.
      if (portConstraint == null) {
        portConstraint = PortConstraint.Create(PortSide.Any);
      }

      double rootMaxX = rootLayout.X + rootLayout.Width;
      double rootMaxY = rootLayout.Y + rootLayout.Height;
      double halfLevelDistance = levelDistance * 0.5;
      double halfNodeDistance = nodeDistance * 0.5;
      double quarterLevelDistance = levelDistance * 0.25;
      double quarterNodeDistance = nodeDistance * 0.25;

      // For each child placement and connector direction, bend points are added so the parent edge
      // reaches the requested side of the root. They are kept a half or quarter distance outside
      // the root or subtree bounds so they stay clear of the nodes.
      switch (childPlacement) {
        case HORIZONTAL_DOWNWARD:
          switch (direction) {
            case 0:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + quarterLevelDistance);
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
              }
              break;
            case 1:
              if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + quarterLevelDistance);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MinY - halfLevelDistance);
              }
              break;
            case 2:
            case 3:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MinY - halfLevelDistance);
              } else if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + quarterLevelDistance);
              }
              // Direction 2 runs against the downward placement, so the edge is also led around
              // the left side of the whole subtree down to its bottom.
              if (direction == 2) {
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.MaxY);
              }
              break;
          }
          break;
        case VERTICAL_TO_LEFT:
          switch (direction) {
            case 2:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(subtreeShape.MaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - quarterNodeDistance, subtreeShape.ConnectorY);
              }
              break;
            case 1:
              if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + halfLevelDistance);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - quarterNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              }
              break;
            case 0:
            case 3:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(subtreeShape.MaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - quarterNodeDistance, subtreeShape.ConnectorY);
              }
              // Direction 3 also leads the edge over the top of the subtree to its left edge.
              if (direction == 3) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MinY - halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MinX, subtreeShape.MinY - halfLevelDistance);
              }
              break;
          }
          break;
        case HORIZONTAL_UPWARD:
          switch (direction) {
            case 2:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - quarterLevelDistance);
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
              }
              break;
            case 1:
              if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - quarterLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + halfLevelDistance);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + halfLevelDistance);
              }
              break;
            case 0:
            case 3:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + halfLevelDistance);
              } else if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - quarterLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + halfLevelDistance);
              }
              // Direction 0 also leads the edge around the left side of the subtree to its top.
              if (direction == 0) {
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.MinY);
              }
              break;
          }
          break;
        case VERTICAL_TO_RIGHT:
          switch (direction) {
            case 3:
              if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + halfLevelDistance);
              } else if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + quarterNodeDistance, subtreeShape.ConnectorY);
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
              }
              break;
            case 2:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + quarterNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtNorth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootLayout.Y - halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(subtreeShape.MinX - quarterNodeDistance, subtreeShape.ConnectorY);
              }
              break;
            case 0:
            case 1:
              if (portConstraint.AtEast) {
                subtreeShape.AddTargetPoint(rootMaxX + quarterNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtSouth) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, rootMaxY + halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MinX - halfNodeDistance, subtreeShape.ConnectorY);
              } else if (portConstraint.AtWest) {
                subtreeShape.AddTargetPoint(rootLayout.X - halfNodeDistance, subtreeShape.ConnectorY);
              }
              // Direction 1 also leads the edge over the top of the subtree to its right edge.
              if (direction == 1) {
                subtreeShape.AddTargetPoint(subtreeShape.ConnectorX, subtreeShape.MinY - halfLevelDistance);
                subtreeShape.AddTargetPoint(subtreeShape.MaxX, subtreeShape.MinY - halfLevelDistance);
              }
              break;
          }
          break;
      }
      // The connector shape is recomputed after the target points are added.
      subtreeShape.UpdateConnectorShape();
    }

    /// <summary>
    /// Called by the layout algorithm before the children of a node are placed.
    /// Removes all bends of the <paramref name="edge"/>.
    /// <param name="rootLayout">The layout of the parent node.</param>
    /// <param name="childShape">The shape of the child subtree.</param>
    /// <param name="edge">The edge connecting the child subtree with its parent node.</param>
    /// </summary>
    protected virtual void ClearEdgeLayout(INodeLayout rootLayout, SubtreeShape childShape, Edge edge) {
      // The rootLayout and childShape parameters are not used here; they are passed for overriding
      // methods.
      IEdgeLayout edgeLayout = graph.GetLayout(edge);
      edgeLayout.ClearPoints();
    }

    /// <summary>
    /// Called by the layout algorithm to route the <paramref name="edge"/> 
    /// leading to the subtree described by <paramref name="childShape"/>.
    /// <param name="rootLayout">The layout of the parent node.</param>
    /// <param name="childShape">The shape of the child subtree.</param>
    /// <param name="edge">The edge connecting the child subtree with its parent node.</param>
    /// </summary>
    protected virtual void ApplyEdgeRouting(INodeLayout rootLayout, SubtreeShape childShape, Edge edge) {
      // Routing style 3 leaves the edge exactly as it is and does not add it to the child's shape.
      if (routingStyle == 3) {
        return;
      }
      IEdgeLayout edgeLayout = graph.GetLayout(edge);
      edgeLayout.ClearPoints();
      switch (routingStyle) {
        // Style 2 uses one bend, in line with the source port and above the child's connector.
        case 2: {
          Point2D sourcePoint = graph.GetSourcePoint(edge);
          if (childPlacement == HORIZONTAL_UPWARD || childPlacement == HORIZONTAL_DOWNWARD) {
            edgeLayout.AddPoint(childShape.ConnectorX, sourcePoint.Y);
          } else {
            edgeLayout.AddPoint(sourcePoint.X, childShape.ConnectorY);
          }
          break;
        }
        // Style 1 bends twice on the level line at 0, which is still in the local coordinates used
        // while the children were placed.
        case 1: {
          Point2D sourcePoint = graph.GetSourcePoint(edge);
          if (childPlacement == HORIZONTAL_UPWARD || childPlacement == HORIZONTAL_DOWNWARD) {
            edgeLayout.AddPoint(sourcePoint.X, 0d);
            edgeLayout.AddPoint(childShape.ConnectorX, 0d);
          } else {
            edgeLayout.AddPoint(0d, sourcePoint.Y);
            edgeLayout.AddPoint(0d, childShape.ConnectorY);
          }
          break;
        }
      }
      // The edge layout is added to the child's shape so later placement of the subtree takes the
      // edge into account.
      childShape.AddEdgeLayout(edgeLayout);
    }

    /// <summary>
    /// Gets or sets the style for arranging the children.
    /// </summary>
    public virtual ElbowStyle ChildPlacement {
      get {
        return (ElbowStyle)childPlacement;
      }
      set {
        childPlacement = (sbyte)value;
      }
    }

    /// <summary>
    /// Gets or sets the root placement.
    /// </summary>
    public virtual PortAnchorMode RootAlignment {
      get {
        return (PortAnchorMode)rootAlignment;
      }
      set {
        rootAlignment = (sbyte)value;
      }
    }

    /// <summary>
    /// Returns the direction in which the children of a node are placed.
    /// </summary>
    protected override sbyte GetChildDirection(Node child) {
      // Direction -2 tells ApplyPortConstraints to skip the child.
      if (routingStyle == 3) {
        return -2;
      }
      return childPlacement;
    }

    /// <summary>
    /// Gets or sets the routing style.
    /// </summary>
    public virtual TreeEdgeStyle RoutingStyle {
      get {
        return (TreeEdgeStyle)routingStyle;
      }
      set {
        routingStyle = (sbyte)value;
      }
    }

    /// <summary>
    /// Gets or sets the vertical distance.
    /// </summary>
    public virtual double VerticalDistance {
      get {
        return levelDistance;
      }
      set {
        levelDistance = value;
      }
    }

    /// <summary>
    /// Gets or sets the horizontal distance.
    /// </summary>
    public virtual double HorizontalDistance {
      get {
        return nodeDistance;
      }
      set {
        nodeDistance = value;
      }
    }

    /// <summary>
    /// Returns a comparer that orders the outgoing edges of a node by the position of their targets.
    /// </summary>
    public virtual IComparer GetChildComparer() {
      if (childPlacement == HORIZONTAL_DOWNWARD || childPlacement == HORIZONTAL_UPWARD) {
        return X_ORDER_COMPARER;
      }
      return Y_ORDER_COMPARER;
    }

    /// <summary>
    /// Shared by all instances, so changing the sort order on one comparer changes it for every
    /// layouter.
    /// </summary>
    private static readonly IComparer Y_ORDER_COMPARER = new EdgeOrderComparer(true);
    private static readonly IComparer X_ORDER_COMPARER = new EdgeOrderComparer(false);

    /// <summary>
    /// Compares edges by the center coordinate of their target nodes.
    /// </summary>
    internal sealed class EdgeOrderComparer : IComparer {
      private readonly bool compareByY;
      private int sortOrder = 1;

      public int GetSortOrder() {
        return sortOrder;
      }

      public void SetSortOrder(int value) {
        sortOrder = value;
      }

      internal EdgeOrderComparer(bool compareByY) {
        this.compareByY = compareByY;
      }

      public int Compare(object o1, object o2) {
        Edge e1 = (Edge)o1;
        Edge e2 = (Edge)o2;
        // Both edges are assumed to belong to the same LayoutGraph; the graph of the first edge is
        // used.
        LayoutGraph graph = (LayoutGraph)e1.Graph;
        int res;
        if (compareByY) {
          res = Comparers.Compare(graph.GetCenterY(e1.Target), graph.GetCenterY(e2.Target));
        } else {
          res = Comparers.Compare(graph.GetCenterX(e1.Target), graph.GetCenterX(e2.Target));
        }
        // A sort order of -1 reverses the order. Ties give 0 either way.
        return sortOrder * res;
      }
    }
  }
}
