/*
 * Lays out a node's children in a staggered column under the root, and every child connector faces
 * North. CreateRootShape builds the root's shape and places the first child's subtree. It then
 * walks the remaining children two at a time, pushing one left against a running outline and
 * stacking the other below, while tracking the leftmost and rightmost child connector X. Each
 * later subtree is attached to the first child's shape, which joins the root's shape only after
 * the alignment strategy has run. ConfigurePorts runs last on both the leaf and non-leaf paths and
 * picks port settings from the parent connector direction and the parent port constraint's side.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  public class CenteredTreeLayouter : NodePlacerBase
  {
    /// <summary>
    /// Strategy that CreateRootShape hands createdChildren to; the constructor sets it to Center
    /// and the Alignment property can replace it.
    /// </summary>
    private ChildAlignment alignment;

    public CenteredTreeLayouter()
      : this(Matrix.Default)
    {
    }

    public CenteredTreeLayouter(Matrix modificationMatrix)
      : base(modificationMatrix)
    {
      alignment = ChildAlignment.Center;
    }

    /// <summary>
    /// Every child gets a North connector, whichever child it is.
    /// </summary>
    protected override ConnectorSide GetChildConnectorDirection(Node child)
    {
      return ConnectorSide.North;
    }

    protected override TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection)
    {
      TransformableShape result = CreateNodeShape(localRoot);
      if (localRoot.OutDegree != 0)
      {
        // min is a flat zero outline used as the reference line for PlaceAnywhere; virtualNodeMin
        // and virtualNodeMax collect the left and top borders of each subtree placed so far, and
        // later placements read them.
        PiecewiseLinearFunction min = new PiecewiseLinearFunction(0.0);
        PiecewiseLinearFunction virtualNodeMin = new PiecewiseLinearFunction(0.0);
        PiecewiseLinearFunction virtualNodeMax = new PiecewiseLinearFunction(min.MaxValue);
        result.ccmpbalscaptr(min, SpacingValue);
        result.ApplyModification();
        // min1 and max start at the extreme doubles, so the first Math.Min or Math.Max against a
        // connector X replaces them.
        var min1 = double.MaxValue;
        var max = double.MinValue;
        Edge parentEdge = localRoot.FirstOutEdge;
        TransformableShape subtree = CreateSubtreeShape(parentEdge.Target);
        subtree.UpdateShape();
        subtree.PlaceAnywhere(min, SpacingValue / 2);
        subtree.PlaceBelow(virtualNodeMin, SpacingValue / 2);
        my.EdgeRouting edgeLayout = CreateEdgeLayout(parentEdge, subtree);
        edgeLayout.d(0);
        edgeLayout.b();
        min1 = Math.Min(min1, subtree.GetConnectorX());
        max = Math.Max(max, subtree.GetConnectorX());
        // transX is read only from the first child's edge layout and becomes the third argument of
        // the center border line set after the loop.
        var transX = edgeLayout.a().Y;
        subtree.UpdateShape();
        subtree.GetLeftBorderLine(virtualNodeMin);
        subtree.GetTopBorderLine(virtualNodeMax);
        var lastAddedTree = subtree;
        Edge edge = localRoot.FirstOutEdge;
        // Children after the first are taken in pairs: leftEdge is the next sibling and lowerEdge
        // the one after it, and the loop resumes from lowerEdge. With children A,B,C,D the pairs
        // are (B,C) then (D,none); with A,B,C,D,E they are (B,C) and (D,E), then the loop breaks
        // because E has no next sibling.
        while (edge != null)
        {
          Edge leftEdge = edge.NextOutEdge;
          if (leftEdge == null)
          {
            break;
          }

          Edge lowerEdge = leftEdge.NextOutEdge;
          TransformableShape leftTree = CreateSubtreeShape(leftEdge.Target);
          TransformableShape lowerTree = null;
          if (lowerEdge != null)
          {
            lowerTree = CreateSubtreeShape(lowerEdge.Target);
          }

          PiecewiseLinearFunction current;
          // Without a lower tree, the reference line for leftTree comes only from the previous
          // lower tree (or the first child); otherwise it uses the larger of that value and the
          // new lower tree's value.
          if (lowerTree == null)
          {
            current = new PiecewiseLinearFunction(lastAddedTree.solaeol());
          }
          else
          {
            lowerTree.PlaceAnywhere(min, SpacingValue / 2);
            current = new PiecewiseLinearFunction(Math.Max(lastAddedTree.solaeol(), lowerTree.solaeol()));
          }

          leftTree.PlaceAnywhere(current, SpacingValue / 2);
          var borderDistance = virtualNodeMin.MinimumDifferenceTo(leftTree.GetBorderLine(3));
          var connectorDistance = virtualNodeMin.MinimumDifferenceTo(new PiecewiseLinearFunction(min.MaxValue, current.MaxValue, leftTree.GetConnectorX()));
          // Shifts leftTree by the smaller of two gaps, to its left border and to its connector
          // column, minus half the spacing, so whichever comes nearer the accumulated outline
          // limits the move.
          leftTree.MoveLeft(Math.Min(borderDistance, connectorDistance) - SpacingValue / 2);
          // Writes leftTree's connector X into the outline between min.MaxValue and
          // current.MaxValue, so the next lower tree is placed beneath it.
          virtualNodeMin.TakeMinimumWith(min.MaxValue, current.MaxValue, leftTree.GetConnectorX());
          if (lowerTree != null)
          {
            lowerTree.PlaceBelow(virtualNodeMin, SpacingValue / 2);
            my.EdgeRouting lowerEdgeLayout = CreateEdgeLayout(lowerEdge, lowerTree);
            lowerEdgeLayout.d(0);
            lowerEdgeLayout.b();
            min1 = Math.Min(min1, lowerTree.GetConnectorX());
            max = Math.Max(max, lowerTree.GetConnectorX());
            lowerTree.UpdateShape();
            lowerTree.GetLeftBorderLine(virtualNodeMin);
            lowerTree.GetTopBorderLine(virtualNodeMax);
            subtree.AddChild(lowerTree);
          }

          my.EdgeRouting leftEdgeLayout = CreateEdgeLayout(leftEdge, leftTree);
          leftEdgeLayout.d(0);
          leftEdgeLayout.b();
          min1 = Math.Min(min1, leftTree.GetConnectorX());
          max = Math.Max(max, leftTree.GetConnectorX());
          leftTree.UpdateShape();
          leftTree.GetTopBorderLine(virtualNodeMax);
          leftTree.GetLeftBorderLine(virtualNodeMin);
          subtree.AddChild(leftTree);
          edge = lowerEdge;
          // When lowerTree is null this also sets edge to null and ends the loop, so lastAddedTree
          // is never read while null.
          lastAddedTree = lowerTree;
        }

        alignment.Align(result, createdChildren, SpacingValue / 2);
        // Widens the child connector range by the root shape's own extents after alignment; for
        // example, connectors at 10 and 40 with the shape spanning 0 to 30 give min1 0 and max 40.
        min1 = Math.Min(min1, result.GetMinX());
        max = Math.Max(max, result.GetMaxX());
        result.SetCenterBorderLine(new PiecewiseLinearFunction(min1, max, transX));
        result.AddChild(subtree);
      }
      else
      {
        ConfigurePorts(localRoot, (sbyte) parentConnectorDirection, result);
        return result;
      }

      ConfigurePorts(localRoot, (sbyte) parentConnectorDirection, result);
      return result;
    }

    /// <summary>
    /// Builds the port setter and refreshes the shape, then returns early for a node with no
    /// incoming edge, so only nodes with a parent get port settings. A direction value outside 0 to
    /// 3 matches no case and leads only to the final UpdateShape.
    /// </summary>
    private void ConfigurePorts(Node localRoot, sbyte parentConnectorDirection, TransformableShape shape)
    {
      my.PortSideSetter portSides = CreateSubtreeLayout(localRoot, shape);
      shape.UpdateShape();
      if (localRoot.FirstInEdge == null)
      {
        return;
      }

      var portConstraint = GetParentPortConstraint(localRoot);
      var side = (sbyte) portConstraint.Side;
      // parentConnectorDirection picks the case and the parent port constraint's side value picks
      // the calls inside it; every case ends with a call whose only argument is 1.
      switch (parentConnectorDirection)
      {
        case 0:
          if (side == 4)
          {
            portSides.e(0, true);
          }
          else if (side == 2)
          {
            portSides.b(0, true);
            portSides.e(0, true);
          }
          else if (side == 8)
          {
            portSides.d(0, true);
          }

          portSides.d(1);
          break;
        case 1:
          if (side == 2)
          {
            portSides.b(0, true);
            portSides.e(0, true);
            portSides.c(0, true);
          }
          else if (side == 4)
          {
            portSides.e(0, true);
            portSides.c(0, true);
          }
          else if (side == 8)
          {
            portSides.d(0, true);
            portSides.c(0, true);
          }
          else
          {
            portSides.c(0, true);
          }

          portSides.g(1);
          break;
        case 2:
          if (side == 2)
          {
            portSides.b(0, true);
            portSides.e(0, true);
            portSides.c(0, true);
            portSides.e(1, true);
          }
          else if (side == 4)
          {
            portSides.e(0, true);
            portSides.c(0, true);
            portSides.e(1, true);
          }
          else if (side == 8)
          {
            portSides.d(0, true);
            portSides.c(0, true);
            portSides.d(1, true);
          }
          else
          {
            portSides.c(0, true);
            portSides.d(1, true);
          }

          portSides.b(1);
          break;
        case 3:
          if (side == 1)
          {
            portSides.c(0, true);
          }
          else if (side == 2)
          {
            portSides.b(0, true);
            portSides.d(0, true);
            portSides.c(0, true);
          }
          else if (side == 4)
          {
            portSides.e(0, true);
            portSides.c(0, true);
          }
          else
          {
            portSides.d(0, true);
            portSides.c(0, true);
          }

          portSides.e(1);
          break;
      }

      shape.UpdateShape();
    }

    /// <summary>
    /// CreateRootShape reads this when it aligns the children of a node that has out-edges.
    /// </summary>
    public virtual ChildAlignment Alignment
    {
      get { return alignment; }
      set { alignment = value; }
    }
  }
}
