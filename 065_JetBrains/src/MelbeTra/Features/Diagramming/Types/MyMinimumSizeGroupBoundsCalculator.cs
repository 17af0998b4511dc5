using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util.Geom;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class MyMinimumSizeGroupBoundsCalculator : MinimumSizeGroupBoundsCalculator
  {
    public override Rectangle2D CalculateBounds(LayoutGraph graph, Node group, NodeList children)
    {
      // Widens the base bounds when a folder group has a second label, keeping the result centred.
      var bounds = base.CalculateBounds(graph, group, children);

      // standard group label
      var nodeLabelLayout = graph.GetNodeLabelLayout(group);
      double desiredWidth;
      
      // With fewer than two labels the base width stands unchanged.
      if (nodeLabelLayout.Length < 2)
        // simple folder
        desiredWidth = bounds.Width;
      else
        // is folder there is a folder icon that grows the minimum width
        desiredWidth = nodeLabelLayout[1].Box.Width + 100;
      
      // so try to make the with at least the desired with with respect to the icon and the label
      double newX = bounds.X;
      double newWidth = Math.Max(desiredWidth, bounds.Width);

      if (desiredWidth > bounds.Width)
      {
        // Grows equally on both sides: base width 80 and desired 140 move X left by 30.
        newX -= (newWidth - bounds.Width)/2;
      }

      return new Rectangle2D.Double(newX, bounds.Y, newWidth, bounds.Height);
    }
  }
}
