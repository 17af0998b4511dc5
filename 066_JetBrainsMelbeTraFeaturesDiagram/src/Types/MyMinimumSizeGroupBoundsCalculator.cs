/*
 * Computes group bounds as the minimum-size base calculator does, then widens them so the group's
 * second label fits with 100 units to spare, keeping the box centered.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util.Geom;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class MyMinimumSizeGroupBoundsCalculator : MinimumNodeSizeBoundsCalculator
  {
    public override RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
    {
      var calculateBounds = base.CalculateBounds(graph, groupNode, children);
      var labelLayouts = graph.GetNodeLabelLayouts(groupNode);
      // With fewer than two labels, minWidth equals the base width, so the bounds come back
      // unchanged.
      var minWidth = labelLayouts.Length >= 2 ? labelLayouts[1].Box.Width + 100 : calculateBounds.Width;

      var newX = calculateBounds.X;
      var newWidth = System.Math.Max(minWidth, calculateBounds.Width);
      // Extra width is split evenly to both sides: base X 10, width 200 and label width 180 give
      // minWidth 280, so newX is 10 - 80/2 = -30.
      if (minWidth > calculateBounds.Width)
      {
        newX = newX - (newWidth - calculateBounds.Width) / 2;
      }
      return new RectangleBase.Double(newX, calculateBounds.Y, newWidth, calculateBounds.Height);
    }
  }
}
