/*
 * Computes the layout of one node's subtree: the children go in a row beside the node or in a
 * column beside it, and the edges from the node to each child are routed. LayoutSubtree runs once
 * per local root. It aligns each child's subtree shape on a common base line and packs the
 * children side by side with a spacing gap. It then shifts the root according to the alignment
 * mode and, for routing style 1, makes room for sloped bus segments. Next, RouteChildEdge writes
 * each child edge's bends and ArrangeChildEdge adds bends for the edge to the parent. The
 * child-placement, alignment and routing-style fields are read throughout, so they must not change
 * during a layout run.
 */
using System;
using System.Collections;

using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Tree {
  /**
   * Places the child subtrees of a node in a row or column next to it and routes the
   * connecting edges.
   */
  public class TreeEdgeRouter : AbstractTreeLayouter, IOrderedSubtreePlacer, ICloneable
  {
    private const int LEFT_ALIGNMENT = 0;
    private const int RIGHT_ALIGNMENT = 1;
    private const int TOP_ALIGNMENT = 2;
    private const int BOTTOM_ALIGNMENT = 3;

    /// <summary>
    /// Spacing between the root and its children along the vertical axis, and between neighbouring
    /// children when children are stacked in a column; it also sets the fork height used by
    /// ArrangeChildEdge.
    /// </summary>
    double verticalDistance;
    double horizontalDistance;
    double minFirstSegmentLength;
    double minLastSegmentLength;
    /// <summary>
    /// Factor that sets the sloped segment's height from the largest horizontal offset between a
    /// source point and a child connector. For example, an offset of 30 with minSlope 0.5 gives 15,
    /// unless minSlopeHeight is larger.
    /// </summary>
    double minSlope;
    double minSlopeHeight;
    /// <summary>
    /// The next three fields hold raw enum values cast to sbyte. Every constructor chains to the
    /// nine-argument one, which overwrites the initializers of rootAlignment and stackingType.
    /// </summary>
    sbyte childPlacement;
    sbyte rootAlignment = 1;
    sbyte stackingType = 1;

    /// <summary>
    /// Both comparers are static and shared by every instance, so a SetDirection call on one
    /// reverses the ordering for all routers that hand it out.
    /// </summary>
    private static readonly IComparer asChildrenComparator = new EdgeOrderComparer(true);

    private static readonly IComparer asStackComparator = new EdgeOrderComparer(false);
    /**
     * Creates a new TreeEdgeRouter with the children placed in the default direction,
     * a centered root, orthogonal routing, verticalDistance = 40.0 and horizontalDistance = 40.0.
     */
    public TreeEdgeRouter() : this(ConnectorDirection.South, BusAttachment.Center, BusRoutingStyle.Orthogonal, 40.0, 40.0) { }

    /**
     * Creates a new TreeEdgeRouter.
     * @param childPlacement specifies the location of the children.
     * @param verticalDistance the distance between two node placements in
     * vertical direction.
     * @param horizontalDistance the distance between two node placements
     * in horizontal direction.
     */
    public TreeEdgeRouter(ConnectorDirection childPlacement, double verticalDistance, double horizontalDistance) : this(childPlacement, BusAttachment.Center, verticalDistance, horizontalDistance) { }

    /**
     * Creates a new TreeEdgeRouter.
     * @param childPlacement specifies the location of the children.
     * @param rootAlignment specifies how the root is aligned.
     * @param verticalDistance the distance between two node placements in
     * vertical direction.
     * @param horizontalDistance the distance between two node placements
     * in horizontal direction.
     */
    public TreeEdgeRouter(ConnectorDirection childPlacement, BusAttachment rootAlignment, double verticalDistance, double horizontalDistance) : this(childPlacement, rootAlignment, BusRoutingStyle.Orthogonal, verticalDistance, horizontalDistance) { }

    /**
     * Creates a new TreeEdgeRouter.
     * @param childPlacement specifies the location of the children.
     * @param rootAlignment specifies how the root is aligned.
     * @param routingStyle specifies how the edges are routed.
     * @param verticalDistance the distance between two node placements in
     * vertical direction.
     * @param horizontalDistance the distance between two node placements
     * in horizontal direction.
     */
    public TreeEdgeRouter(ConnectorDirection childPlacement, BusAttachment rootAlignment, BusRoutingStyle routingStyle, double verticalDistance, double horizontalDistance) : this(childPlacement, rootAlignment, routingStyle, verticalDistance, horizontalDistance, 0.0d, 0.0d, 0.0d, 0.0d) { }

    /**
     * Creates a new TreeEdgeRouter.
     * @param childPlacement specifies the location of the children.
     * @param rootAlignment specifies how the root is aligned.
     * @param routingStyle specifies how the edges are routed.
     * @param verticalDistance the distance between two node placements in
     * vertical direction.
     * @param horizontalDistance the distance between two node placements
     * in horizontal direction.
     * @param minFirstSegmentLength the minimum length of a segment
     * adjacent to the parent port of the edge.
     * @param minLastSegmentLength the minimum length of a segment
     * adjacent to the child port of the edge.
     * @param minSlope the minimum slope of a segment connecting the parent with an offset child.
     * @param minSlopeHeight the minimum height of such a sloped segment.
     */
    public TreeEdgeRouter(ConnectorDirection childPlacement, BusAttachment rootAlignment, BusRoutingStyle routingStyle, double verticalDistance, double horizontalDistance,
                  double minFirstSegmentLength, double minLastSegmentLength, double minSlope, double minSlopeHeight) {
      // Enum values are narrowed to sbyte. The switch statements below then compare these fields
      // against plain numbers, not enum members.
      this.childPlacement = (sbyte) childPlacement;
      this.rootAlignment = (sbyte) rootAlignment;
      this.stackingType = (sbyte) routingStyle;
      this.verticalDistance = verticalDistance;
      this.horizontalDistance = horizontalDistance;
      this.minFirstSegmentLength = minFirstSegmentLength;
      this.minLastSegmentLength = minLastSegmentLength;
      this.minSlope = minSlope;
      this.minSlopeHeight = minSlopeHeight;
    }

    /// <summary>
    /// Builds the subtree rooted at the specified node.
    /// </summary>
    /// <param name="localRoot">the root node of whose child subtrees should be built.</param>
    /// <param name="parentConnectorDirection">the direction at which the parent will be attached to this localRoot.</param>
    /// <returns>the shape of the subtree rooted at localRoot.</returns>
    protected override GenericTreeLayouter.SubtreeShape LayoutSubtree(Node localRoot, ConnectorSide parentConnectorDirection) {
      // The result is the root's own shape, extended by the child shapes and the edge paths. The
      // same instance is returned to the caller, which treats it as a child shape one level up.
      GenericTreeLayouter.SubtreeShape subtreeShape;
      INodeLayout rootLayout = graph.GetNodeLayout(localRoot);

      // A leaf has no children to place. It still reaches the parent-edge step below, so a leaf's
      // incoming edge gets its bends too.
      if (localRoot.OutDegree == 0) {
        //Root is leaf.
        subtreeShape = GetNodeInfo(localRoot);
      } else {
        // Stays null until the first child is seen. The first child's shape object then becomes
        // the accumulator into which the other children's border lines are copied.
        GenericTreeLayouter.SubtreeShape childrenShape = null;
        subtreeShape = GetNodeInfo(localRoot);
        RectangleBase rootBounds = subtreeShape.Bounds;

        // slopeHeight and the two fork coordinates stay 0 unless routing style 1 computes them.
        // The base line is the coordinate 0, where the children's near sides are aligned.
        double slopeHeight = 0.0d;
        double baseLine = 0.0d;

        double childForkCoordinate = baseLine;
        double rootForkCoordinate = baseLine;

        // A vertical tree places children above or below the root (childPlacement 0 or 2). The
        // else branch mirrors the same steps with X and Y swapped for placements to the left or
        // right.
        if (this.IsVerticalTree()) {
          // A flat function at baseLine over the whole double range, so the child shapes can be
          // measured against it at every X.
          PiecewiseLinearFunction borderLine = new PiecewiseLinearFunction(double.MinValue, double.MaxValue, baseLine);
          bool childrenBelow = (this.childPlacement == 0);
          PiecewiseLinearFunction lastSiblingBorder = null;
          double alignX = 0;
          int index = 0;

          int middleIndex;
          // Finds the middle child for the median alignment. With 5 children middleIndex is 2.
          // With 4 children it is 1, and children 1 and 2 are averaged below.
          if (localRoot.OutDegree % 2 == 1) {
            middleIndex = (localRoot.OutDegree - 1) / 2;
          } else {
            middleIndex = localRoot.OutDegree / 2 - 1;
          }
          bool evenCount = localRoot.OutDegree % 2 == 0;

          // Moves the root shape by the border-line difference less verticalDistance. This puts a
          // gap of verticalDistance between the root and baseLine on the side away from the
          // children.
          if (childrenBelow) {
            subtreeShape.Move(0, subtreeShape.GetBorderLine(2).MinimumDifferenceTo(borderLine) - verticalDistance);
          } else {
            subtreeShape.Move(0, -borderLine.MinimumDifferenceTo(subtreeShape.GetBorderLine(0)) + verticalDistance);
          }

          // Tracks the lowest and highest Y of the edges' source points, starting from the root's
          // centre. Only root alignments 6 and 7 use them, through GetVerticalForkCoordinate.
          double minSourceY = graph.GetCenterY(localRoot);
          double maxSourceY = minSourceY;
          // One connector X per out-edge, indexed in out-edge order. The slope pass below walks
          // the edges again and must see them in the same order for the indices to match.
          double[] connectorXs = new double[localRoot.OutDegree];
          for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
            GenericTreeLayouter.SubtreeShape childShape = GetSubtreeInfo(edge.Target);
            Point2D sourcePoint = graph.GetSourcePointAbs(edge);
            if (minSourceY > sourcePoint.Y) {
              minSourceY = sourcePoint.Y;
            }
            if (maxSourceY < sourcePoint.Y) {
              maxSourceY = sourcePoint.Y;
            }

            //place the child on the common border line
            if (childrenBelow) {
              childShape.Move(0, -borderLine.MinimumDifferenceTo(childShape.GetBorderLine(0)));
            } else {
              childShape.Move(0, childShape.GetBorderLine(2).MinimumDifferenceTo(borderLine));
            }
            // Adds the child's connector segment, from its connector down to baseLine, to the
            // child's borders. Sibling spacing then also keeps clear of that segment.
            childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, childShape.ConnectorX, baseLine);

            //place the child next to its previous sibling
            if (lastSiblingBorder != null) {
              childShape.Move(-lastSiblingBorder.MinimumDifferenceTo(childShape.GetBorderLine(3)) + horizontalDistance, 0);
              lastSiblingBorder.ApplyMaximum(childShape.GetBorderLine(1));
            } else {
              lastSiblingBorder = childShape.GetBorderLine(1);
            }
            // Recorded after the horizontal shift, so the value is the connector's final X
            // relative to the packed row.
            connectorXs[index] = childShape.ConnectorX;

            if (childrenShape != null) {
              childrenShape.CopyBorderLinesFrom(childShape);
            } else {
              childrenShape = childShape;
            }

            //middle child(ren) determine the centered alignment
            if (index == middleIndex) {
              alignX = childShape.ConnectorX;
            } else if (evenCount && index == middleIndex + 1) {
              alignX += childShape.ConnectorX;
              alignX *= 0.5;
            }
            // Clears the edge's previous points before routing. The null root layout is passed
            // because the base implementation reads only the edge.
            ResetEdgeLayout(null, childShape, edge);
            index++;
          }

          double moveX;
          double moveY = 0.0d;
          // Shifts the root relative to the packed children, using their extent and the root's
          // bounds. Value 2 and any unlisted value fall to the centring default.
          switch (this.rootAlignment) {
            // The root's right side sits horizontalDistance to the left of the children's leftmost
            // X.
            case 0:
              moveX = childrenShape.MinX - rootBounds.MaxX - horizontalDistance;
              break;
            // The root's left side lines up with the children's leftmost X.
            case 1:
              moveX = childrenShape.MinX - rootBounds.X;
              break;
            // The root's centre lines up with the middle child's connector, or with the average of
            // the two middle connectors.
            case 3:
              moveX = alignX - rootBounds.CenterX;
              break;
            // The root's right side lines up with the children's rightmost X.
            case 4:
              moveX = childrenShape.MaxX - rootBounds.MaxX;
              break;
            // The root's left side sits horizontalDistance to the right of the children's
            // rightmost X.
            case 5:
              moveX = childrenShape.MaxX - rootBounds.MinX + horizontalDistance;
              break;
            // Like case 5, but the root also moves vertically by the fork coordinate from the
            // source points, offset by half verticalDistance toward the root's side.
            case 6:
              moveX = childrenShape.MaxX - rootBounds.MinX + horizontalDistance;
              if (childrenBelow) {
                moveY = GetVerticalForkCoordinate(graph.GetCenterY(localRoot), minSourceY, maxSourceY) - verticalDistance * 0.5;
              } else {
                moveY = GetVerticalForkCoordinate(graph.GetCenterY(localRoot), minSourceY, maxSourceY) + verticalDistance * 0.5;
              }
              break;
            // Like case 0, with the same vertical fork offset as case 6.
            case 7:
              moveX = childrenShape.MinX - rootBounds.MaxX - horizontalDistance;
              if (childrenBelow) {
                moveY = GetVerticalForkCoordinate(graph.GetCenterY(localRoot), minSourceY, maxSourceY) - verticalDistance * 0.5;
              } else {
                moveY = GetVerticalForkCoordinate(graph.GetCenterY(localRoot), minSourceY, maxSourceY) + verticalDistance * 0.5;
              }
              break;
            default:
              //Centered
              moveX = (childrenShape.MaxX + childrenShape.MinX) * 0.5 - rootBounds.CenterX;
              break;
          }
          subtreeShape.Move(moveX, moveY);

          // Routing style 1 only. The distance from root to children is widened so that both end
          // segments keep their minimum lengths and a sloped middle segment fits between them.
          if (stackingType == 1) {
            //orthogonal routing: make room for sloped segments towards offset children
            double maxOffset = 0.0d;
            int edgeIndex = 0;
            // Goes through the root node held by the shape. Its out-edges must come in the same
            // order as localRoot's out-edges for connectorXs[edgeIndex] to belong to this edge.
            for (Edge edge = subtreeShape.GetRootNode().FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
              double sourceX = graph.GetSourcePointAbs(edge).XValue;
              double connectorX = connectorXs[edgeIndex];
              maxOffset = Math.Max(maxOffset, Math.Abs(sourceX - connectorX));
              edgeIndex++;
            }
            // With no horizontal offset every edge is a straight drop, so no slope height is
            // reserved and minSlopeHeight is ignored.
            if (maxOffset > 0.0d) {
              slopeHeight = Math.Max(maxOffset * minSlope, minSlopeHeight);
            } else {
              slopeHeight = 0.0d;
            }

            // Example: minSlope 0.5, minSlopeHeight 5, maxOffset 30, both minimum segment lengths
            // 10 and verticalDistance 40. slopeHeight is then max(15, 5) = 15 and minForkDistance
            // is 35, so forkDistance stays 40.
            double minForkDistance = slopeHeight + minFirstSegmentLength + minLastSegmentLength;
            double forkDistance = Math.Max(verticalDistance, minForkDistance);
            if (childrenBelow) {
              // Moves the root further from the children by whatever forkDistance adds beyond
              // verticalDistance. In the example that is -40 + 40 = 0, so there is no move.
              subtreeShape.Move(0, -forkDistance + verticalDistance);
              // Each side takes half of the space left after the slope, clamped between its own
              // minimum and what the other side's minimum leaves. In the example, rootSide = -40 +
              // min(15, max(12.5, 10)) = -27.5 and childSide = -12.5.
              double rootSide = -forkDistance + Math.Min(forkDistance - minLastSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minFirstSegmentLength));
              double childSide = -Math.Min(forkDistance - minFirstSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minLastSegmentLength));
              double center = (rootSide + childSide) * 0.5;
              // The sloped segment is centred between the two sides. In the example the centre is
              // -20, so rootForkCoordinate is -27.5 and childForkCoordinate is -12.5, spanning the
              // 15-unit slope.
              rootForkCoordinate = center - slopeHeight * 0.5;
              childForkCoordinate = center + slopeHeight * 0.5;
            } else {
              // Mirror of the children-below case. Positive coordinates lie on the root's side, so
              // each sign is flipped.
              subtreeShape.Move(0, forkDistance - verticalDistance);
              double rootSide = forkDistance - Math.Min(forkDistance - minLastSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minFirstSegmentLength));
              double childSide = Math.Min(forkDistance - minFirstSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minLastSegmentLength));
              double center = (childSide + rootSide) * 0.5;
              rootForkCoordinate = center + slopeHeight * 0.5;
              childForkCoordinate = center - slopeHeight * 0.5;
            }
          }
        } else {
          PiecewiseLinearFunction borderLine = new PiecewiseLinearFunction(double.MinValue, double.MaxValue, baseLine);
          // A horizontal tree: the children form a column to the left of the root (childPlacement
          // 1) or to the right of it.
          bool childrenLeft = (this.childPlacement == 1);
          PiecewiseLinearFunction lastSiblingBorder = null;
          double alignY = 0;
          int index = 0;

          int middleIndex;
          if (localRoot.OutDegree % 2 == 1) {
            middleIndex = (localRoot.OutDegree - 1) / 2;
          } else {
            middleIndex = localRoot.OutDegree / 2 - 1;
          }
          bool evenCount = localRoot.OutDegree % 2 == 0;

          // Moves the root horizontally so that horizontalDistance separates it from baseLine on
          // the side away from the children.
          if (childrenLeft) {
            subtreeShape.Move(-borderLine.MinimumDifferenceTo(subtreeShape.GetBorderLine(3)) + horizontalDistance, 0);
          } else {
            subtreeShape.Move(subtreeShape.GetBorderLine(1).MinimumDifferenceTo(borderLine) - horizontalDistance, 0);
          }

          // Same bookkeeping as the vertical branch, but along X. Only alignments 6 and 7 use the
          // range, through GetHorizontalForkCoordinate.
          double minSourceX = graph.GetCenterX(localRoot);
          double maxSourceX = minSourceX;
          double[] connectorYs = new double[localRoot.OutDegree];
          for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
            GenericTreeLayouter.SubtreeShape childShape = GetSubtreeInfo(edge.Target);
            Point2D sourcePoint = graph.GetSourcePointAbs(edge);
            if (minSourceX > sourcePoint.X) {
              minSourceX = sourcePoint.X;
            }
            if (maxSourceX < sourcePoint.X) {
              maxSourceX = sourcePoint.X;
            }

            //place the child on the common border line
            if (childrenLeft) {
              childShape.Move(childShape.GetBorderLine(1).MinimumDifferenceTo(borderLine), 0);
            } else {
              childShape.Move(-borderLine.MinimumDifferenceTo(childShape.GetBorderLine(3)), 0);
            }
            // The connector segment runs horizontally from the child's connector to baseLine, so
            // vertical stacking keeps clear of it.
            childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, baseLine, childShape.ConnectorY);

            //place the child next to its previous sibling
            if (lastSiblingBorder != null) {
              double distance = lastSiblingBorder.MinimumDifferenceTo(childShape.GetBorderLine(0));
              childShape.Move(0, -distance + verticalDistance);
              lastSiblingBorder.ApplyMaximum(childShape.GetBorderLine(2));
            } else {
              lastSiblingBorder = childShape.GetBorderLine(2);
            }
            connectorYs[index] = childShape.ConnectorY;

            if (childrenShape != null) {
              childrenShape.CopyBorderLinesFrom(childShape);
            } else {
              childrenShape = childShape;
            }

            //middle child(ren) determine the centered alignment
            if (index == middleIndex) {
              alignY = childShape.ConnectorY;
            } else if (evenCount && index == middleIndex + 1) {
              alignY += childShape.ConnectorY;
              alignY *= 0.5;
            }
            ResetEdgeLayout(null, childShape, edge);
            index++;
          }

          double moveX = 0.0d;
          double moveY;
          // Same alignment cases as the vertical branch, applied along Y with verticalDistance as
          // the gap. Cases 6 and 7 add a horizontal fork offset.
          switch (this.rootAlignment) {
            case 0:
              moveY = childrenShape.MinY - rootBounds.MaxY - verticalDistance;
              break;
            case 1:
              moveY = childrenShape.MinY - rootBounds.Y;
              break;
            case 3:
              moveY = alignY - rootBounds.CenterY;
              break;
            case 4:
              moveY = childrenShape.MaxY - rootBounds.MaxY;
              break;
            case 5:
              moveY = childrenShape.MaxY - rootBounds.MinY + verticalDistance;
              break;
            case 6:
              moveY = childrenShape.MaxY - rootBounds.MinY + verticalDistance;
              if (childrenLeft) {
                moveX = GetHorizontalForkCoordinate(graph.GetCenterX(localRoot), minSourceX, maxSourceX) + horizontalDistance * 0.5;
              } else {
                moveX = GetHorizontalForkCoordinate(graph.GetCenterX(localRoot), minSourceX, maxSourceX) - horizontalDistance * 0.5;
              }
              break;
            case 7:
              moveY = childrenShape.MinY - rootBounds.MaxY - verticalDistance;
              if (childrenLeft) {
                moveX = GetHorizontalForkCoordinate(graph.GetCenterX(localRoot), minSourceX, maxSourceX) + horizontalDistance * 0.5;
              } else {
                moveX = GetHorizontalForkCoordinate(graph.GetCenterX(localRoot), minSourceX, maxSourceX) - horizontalDistance * 0.5;
              }
              break;
            default:
              //Centered
              moveY = (childrenShape.MaxY + childrenShape.MinY) * 0.5 - rootBounds.CenterY;
              break;
          }
          subtreeShape.Move(moveX, moveY);

          // Same slope and fork computation as the vertical branch. The offsets are measured along
          // Y, and horizontalDistance is the spacing that forkDistance can exceed.
          if (stackingType == 1) {
            //orthogonal routing: make room for sloped segments towards offset children
            double maxOffset = 0.0d;
            int edgeIndex = 0;
            for (Edge edge = subtreeShape.GetRootNode().FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
              double sourceY = graph.GetSourcePointAbs(edge).YValue;
              double connectorY = connectorYs[edgeIndex];
              maxOffset = Math.Max(maxOffset, Math.Abs(sourceY - connectorY));
              edgeIndex++;
            }
            if (maxOffset > 0.0d) {
              slopeHeight = Math.Max(maxOffset * minSlope, minSlopeHeight);
            } else {
              slopeHeight = 0.0d;
            }

            double minForkDistance = slopeHeight + minFirstSegmentLength + minLastSegmentLength;
            double forkDistance = Math.Max(horizontalDistance, minForkDistance);
            // With children on the left the root lies at positive X relative to baseLine. The move
            // and both fork coordinates therefore use the positive-side formulas.
            if (childrenLeft) {
              subtreeShape.Move(forkDistance - horizontalDistance, 0);
              double rootSide = forkDistance - Math.Min(forkDistance - minLastSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minFirstSegmentLength));
              double childSide = Math.Min(forkDistance - minFirstSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minLastSegmentLength));
              double center = (childSide + rootSide) * 0.5;
              rootForkCoordinate = center + slopeHeight * 0.5;
              childForkCoordinate = center - slopeHeight * 0.5;
            } else {
              subtreeShape.Move(-forkDistance + horizontalDistance, 0);
              double rootSide = -forkDistance + Math.Min(forkDistance - minLastSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minFirstSegmentLength));
              double childSide = -Math.Min(forkDistance - minFirstSegmentLength - slopeHeight, Math.Max((forkDistance - slopeHeight) * 0.5, minLastSegmentLength));
              double center = (rootSide + childSide) * 0.5;
              rootForkCoordinate = center - slopeHeight * 0.5;
              childForkCoordinate = center + slopeHeight * 0.5;
            }
          }
        }
        // Merges the packed children's outline into the root's shape, so the returned shape covers
        // the whole subtree.
        subtreeShape.CopyBorderLinesFrom(childrenShape);

        // Routing happens after every move above, so the fork coordinates and connector positions
        // are final. Each routed path is then added to the shape's borders.
        for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
          GenericTreeLayouter.SubtreeShape childShape = GetSubtreeInfo(edge.Target);
          RouteChildEdge(rootLayout, childShape, edge, childForkCoordinate, rootForkCoordinate);
          subtreeShape.AddEdgePathBorders(graph, edge);
        }
      }

      // Only the first incoming edge is treated as the parent edge. A root of the whole tree has
      // none and gets no parent-edge bends.
      if (localRoot.FirstInEdge != null) {
        IEdgeLayout parentEdgeLayout = graph.GetEdgeLayout(localRoot.FirstInEdge);
        ArrangeChildEdge(graph, localRoot, rootLayout, subtreeShape, localRoot.FirstInEdge, parentEdgeLayout, (sbyte) parentConnectorDirection);
      }

      return subtreeShape;
    }

    /**
     * Adds the bends of the edge towards the parent to the subtree shape, depending on the
     * port constraint of that edge and the direction at which the parent is attached.
     * @param graph the graph.
     * @param localRoot the root of the subtree.
     * @param rootLayout the layout of the root node.
     * @param subtreeShape the shape of the subtree.
     * @param parentEdge the edge connecting the parent with localRoot.
     * @param parentEdgeLayout the layout of the parent edge.
     * @param direction the direction at which the parent is attached.
     */
    protected virtual void ArrangeChildEdge(LayoutGraph graph, Node localRoot, INodeLayout rootLayout, GenericTreeLayouter.SubtreeShape subtreeShape, Edge parentEdge, IEdgeLayout parentEdgeLayout, sbyte direction) {
      // Direction values -2 and -1 add no bends and skip the border update at the end.
      // ComputeChildRank returns -2 for routing style 3.
      if (direction == -2 || direction == -1) {
        return;
      }

      // A missing port constraint is replaced by one created with SideDirection.Any before the
      // side flags are read.
      PortConstraint pc = PortConstraint.GetPortConstraint(graph, parentEdge);
      if (pc == null) {
        pc = PortConstraint.Create(SideDirection.Any);
      }

      // rootX and rootY are the root's right and bottom edges, since the layout's X and Y are its
      // left and top.
      double rootX = rootLayout.X + rootLayout.Width;
      double rootY = rootLayout.Y + rootLayout.Height;
      // The fork offsets are fractions of the spacings. With verticalDistance 40 and
      // horizontalDistance 40, forkHeight and forkWidth are 20, and forkToFirstChild and
      // forkToLastChild are 10.
      double forkHeight = this.verticalDistance * .5;
      double forkWidth = this.horizontalDistance * .5;
      double forkToFirstChild = forkHeight * .5;
      double forkToLastChild = forkWidth * .5;

      // The outer switch picks the child placement and the inner switch picks the side the parent
      // attaches to. Within each case only the first port side that matches adds bends. If no side
      // matches, only the extra bends tied to the direction are added.
      switch (this.childPlacement) {
        case 0:
        switch (direction) {
          case 0:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkToFirstChild);
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
          }
          break;

          case 1:
          if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkToFirstChild);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MinY - forkHeight);
          }
          break;

          case 2:
          case 3:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MinY - forkHeight);
          } else if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkToFirstChild);
          }
          // For direction 2 the path also runs out beside the subtree's left edge and along it to
          // the subtree's bottom.
          if (direction == 2) {
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.MaxY);
          }
          break;
        }
        break;

        case 1:
        switch (direction) {
          case 2:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(subtreeShape.MaxX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MaxX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkToLastChild, subtreeShape.ConnectorY);
          }
          break;

          case 1:
          if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkHeight);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkToLastChild, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          }
          break;

          case 0:
          case 3:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(subtreeShape.MaxX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MaxX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkToLastChild, subtreeShape.ConnectorY);
          }
          // For direction 3 the path also gets a bend above the subtree at the connector X and one
          // at its top-left corner.
          if (direction == 3) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MinY - forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MinX, subtreeShape.MinY - forkHeight);
          }
          break;
        }
        break;

        case 2:
        switch (direction) {
          case 2:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkToFirstChild);
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
          }
          break;

          case 1:
          if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkToFirstChild);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + forkHeight);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + forkHeight);
          }
          break;

          case 0:
          case 3:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MaxY + forkHeight);
          } else if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkToFirstChild);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkHeight);
          }
          // For direction 0 the path also runs out beside the subtree's left edge and along it to
          // the subtree's top.
          if (direction == 0) {
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.MinY);
          }
          break;
        }
        break;

        case 3:
        switch (direction) {
          case 3:
          if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkHeight);
          } else if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkToLastChild, subtreeShape.ConnectorY);
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
          }
          break;

          case 2:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkToLastChild, subtreeShape.ConnectorY);
          } else if (pc.AtNorth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootLayout.Y - forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkToLastChild, subtreeShape.ConnectorY);
          }
          break;

          case 0:
          case 1:
          if (pc.AtEast) {
            subtreeShape.AddBendPoint(rootX + forkToLastChild, subtreeShape.ConnectorY);
          } else if (pc.AtSouth) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, rootY + forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MinX - forkWidth, subtreeShape.ConnectorY);
          } else if (pc.AtWest) {
            subtreeShape.AddBendPoint(rootLayout.X - forkWidth, subtreeShape.ConnectorY);
          }
          // For direction 1 the path also gets a bend above the subtree at the connector X and one
          // at its top-right corner.
          if (direction == 1) {
            subtreeShape.AddBendPoint(subtreeShape.ConnectorX, subtreeShape.MinY - forkHeight);
            subtreeShape.AddBendPoint(subtreeShape.MaxX, subtreeShape.MinY - forkHeight);
          }
          break;
        }
        break;
      }
      // Adds the bends just collected to the subtree's borders, so the parent's sibling packing
      // keeps clear of them.
      subtreeShape.AddBendsToBorders();
    }

    /// <summary>
    /// True for childPlacement 0 or 2, the placements handled by the vertical branch of
    /// LayoutSubtree.
    /// </summary>
    private bool IsVerticalTree() {
      return (this.childPlacement == 0 || this.childPlacement == 2);
    }

    /// <summary>
    /// Returns the negated coordinate that alignments 6 and 7 use as a vertical shift. Routing
    /// style 1 uses the root centre. Otherwise placement 0 uses the largest source Y, placement 2
    /// the smallest, and any other placement the centre.
    /// </summary>
    private double GetVerticalForkCoordinate(double center, double min, double max) {
      if (stackingType == 1) {
        return -center;
      }
      switch (this.childPlacement) {
        case 0:
        return -max;
        case 2:
        return -min;
      }
      return -center;
    }

    /// <summary>
    /// Horizontal counterpart of GetVerticalForkCoordinate. Outside routing style 1, placement 1
    /// uses the smallest source X and placement 3 the largest.
    /// </summary>
    private double GetHorizontalForkCoordinate(double center, double min, double max) {
      if (stackingType == 1) {
        return -center;
      }
      switch (this.childPlacement) {
        case 1:
        return -min;
        case 3:
        return -max;
      }
      return -center;
    }

    /**
     * Removes all bends of the given edge.
     * @param rootLayout the layout of the root node.
     * @param childShape the child subtree.
     * @param edge the edge connecting the root with the child.
     */
    protected virtual void ResetEdgeLayout(INodeLayout rootLayout, GenericTreeLayouter.SubtreeShape childShape, Edge edge) {
      // Drops every stored point of the edge. Bends from an earlier run therefore cannot carry
      // into the new positions.
      IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
      edgeLayout.ClearPoints();
    }

    /**
     * Routes the edge connecting the root with one of its children.
     * @param rootLayout the layout of the root node of the subtree
     * @param childShape the shape of the child subtree
     * @param edge the edge connecting root and child.
     * @param childForkCoordinate the coordinate of the bus segment on the child's side.
     * @param rootForkCoordinate the coordinate of the bus segment on the root's side.
     */
    protected virtual void RouteChildEdge(INodeLayout rootLayout, GenericTreeLayouter.SubtreeShape childShape, Edge edge, double childForkCoordinate, double rootForkCoordinate) {
      // Styles other than 1 run the straight routing first. The call after it then clears the edge
      // again and writes the final points with the given fork coordinates.
      if (stackingType != 1) {
        RouteStraightEdge(rootLayout, childShape, edge);
      }
      LayoutAdjustEdgeChainDependentFunctionalities(childShape, edge, childForkCoordinate, rootForkCoordinate);
    }

    /**
     * Routes the edge connecting the root with one of its children without fork coordinates.
     * @param rootLayout the layout of the root node.
     * @param childShape the child subtree
     * @param edge the edge connecting root and child.
     */
    protected virtual void RouteStraightEdge(INodeLayout rootLayout, GenericTreeLayouter.SubtreeShape childShape, Edge edge) {
      LayoutAdjustEdgeChainDependentFunctionalities(childShape, edge, 0.0d, 0.0d);
    }

    private void LayoutAdjustEdgeChainDependentFunctionalities(GenericTreeLayouter.SubtreeShape childShape, Edge edge, double childForkCoordinate, double rootForkCoordinate) {
      // Routing style 3 leaves the edge's points exactly as they are. This includes not appending
      // the child's bend points.
      if (stackingType == 3) {
        return;
      }
      IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
      edgeLayout.ClearPoints();
      // Style 1 makes a three-segment path. It goes from the source straight to
      // rootForkCoordinate, slopes across to the child's connector at childForkCoordinate, and
      // then runs straight into the child.
      if (stackingType == 1) {
        Point2D source = graph.GetSourcePointAbs(edge);
        if (this.IsVerticalTree()) {
          edgeLayout.AddPoint(source.XValue, rootForkCoordinate);
          edgeLayout.AddPoint(childShape.ConnectorX, childForkCoordinate);
        } else {
          edgeLayout.AddPoint(rootForkCoordinate, source.YValue);
          edgeLayout.AddPoint(childForkCoordinate, childShape.ConnectorY);
        }
      } else if (stackingType == 2) {
        Point2D source = graph.GetSourcePointAbs(edge);
        if (this.IsVerticalTree()) {
          edgeLayout.AddPoint(childShape.ConnectorX, source.YValue);
        } else {
          edgeLayout.AddPoint(source.XValue, childShape.ConnectorY);
        }
      }
      // The bends recorded in the child shape by ArrangeChildEdge are written into the same path.
      childShape.WriteBendPointsToPath(edgeLayout);
    }

    /// <summary>
    /// The setter stores any value unchecked. It changes how LayoutSubtree, ArrangeChildEdge and
    /// the comparer choice behave on the next run.
    /// </summary>
    public virtual ConnectorDirection ChildPlacementMode {
      get { return (ConnectorDirection) childPlacement; }
      set { this.childPlacement = (sbyte) value; }
    }

    /// <summary>
    /// Values without a case in LayoutSubtree's alignment switch centre the root over its children.
    /// </summary>
    public virtual BusAttachment RootAlignmentMode {
      get { return (BusAttachment) rootAlignment; }
      set { this.rootAlignment = (sbyte) value; }
    }

    /// <summary>
    /// Returns -2 for routing style 3 and the child-placement value otherwise. The result does not
    /// depend on the child.
    /// </summary>
    protected override sbyte ComputeChildRank(Node child) {
      if (stackingType == 3) {
        return -2;
      }
      return childPlacement;
    }

    /// <summary>
    /// Value 1 enables the slope and fork computation. Value 2 routes with one bend per edge, and
    /// value 3 leaves edge points untouched.
    /// </summary>
    public virtual BusRoutingStyle EdgeRoutingStyle {
      get { return (BusRoutingStyle) stackingType; }
      set { stackingType = (sbyte) value; }
    }

    public virtual double VerticalDistance {
      get { return verticalDistance; }
      set { this.verticalDistance = value; }
    }

    public virtual double MinFirstSegmentLength {
      get { return minFirstSegmentLength; }
      set { minFirstSegmentLength = value; }
    }

    public virtual double MinLastSegmentLength {
      get { return minLastSegmentLength; }
      set { minLastSegmentLength = value; }
    }

    public virtual double MinSlope {
      get { return minSlope; }
      set { this.minSlope = value; }
    }

    public virtual double MinSlopeHeight {
      get { return minSlopeHeight; }
      set { this.minSlopeHeight = value; }
    }

    public virtual double HorizontalDistance {
      get { return horizontalDistance; }
      set { this.horizontalDistance = value; }
    }

    /// <summary>
    /// Vertical trees get the comparer that orders children by target centre X. Horizontal trees
    /// get the one that orders them by centre Y, which matches the axis along which siblings are
    /// packed.
    /// </summary>
    public virtual IComparer GetEdgeComparer() {
      if (this.IsVerticalTree()) {
        return asStackComparator;
      } else {
        return asChildrenComparator;
      }
    }

    /// <summary>
    /// Children are ordered the same way as edges, so the edge order and the child order agree.
    /// </summary>
    public virtual IComparer GetChildComparer() {
      return GetEdgeComparer();
    }

    /// <summary>
    /// Orders edges by the centre of their target nodes, along X or along Y, in ascending order
    /// unless the direction is set to -1.
    /// </summary>
    internal sealed class EdgeOrderComparer : IComparer {
      private readonly bool compareByY;

      [System.Runtime.CompilerServices.SpecialName]
      public int GetDirection() {
        return order;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public void SetDirection(int direction) {
        order = direction;
      }

      /// <summary>
      /// Multiplies every comparison result. A value of 1 keeps ascending order and -1 reverses it.
      /// </summary>
      private int order = 1;
      internal EdgeOrderComparer(bool compareByY) { this.compareByY = compareByY; }

      public int Compare(object o1, object o2) {
        Edge e1 = (Edge) o1;
        Edge e2 = (Edge) o2;
        // The graph is taken from the first edge only, so both edges must belong to the same
        // LayoutGraph. Objects that are not edges, or edges whose graph is not a LayoutGraph, fail
        // the cast.
        LayoutGraph graph = (LayoutGraph) e1.Graph;
        int result;
        if (compareByY) {
          result = SortHelper.Compare(graph.GetCenterY(e1.Target), graph.GetCenterY(e2.Target));
        } else {
          result = SortHelper.Compare(graph.GetCenterX(e1.Target), graph.GetCenterX(e2.Target));
        }
        // Example: target centres of 10 and 20 compare as negative. With order -1 the result is
        // positive, so the second edge sorts first.
        return order * result;
      }
    }
  }
}
