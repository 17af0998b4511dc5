using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;
using RectD = zaldaNia.Geometry.RectD;

namespace GraphLayout
{
    /// <summary>
    /// Helpers that set a GroupingLayout's bounds from chosen diagram items.
    /// </summary>
    public static class BoundsExtensions
    {

        /// <summary>
        /// Sets the union of the bounds of the given items on the layout.
        /// </summary>
        /// <param name="layout">The layout instance whose settings will be modified.</param>
        /// <param name="items">The nodes, edges and labels that are considered.</param>
        public static void ApplyItemBounds([NotNull] this GroupingLayout layout, [NotNull] IEnumerable<GraphElement> items)
        {
            // Starts empty so that the first union takes the item's own rectangle. With no items,
            // the empty rectangle is what gets set.
            RectD bounds = RectD.Empty;
            foreach (GraphElement item in items)
            {
                var node = item as INode;
                // There is no continue, so one item is tested against all three types. This is
                // harmless only while a type matches at most one branch.
                if (node != null)
                {
                    bounds += GeometryHelper.ToRectD(node.Layout);
                }

                var edge = item as IEdge;
                if (edge != null)
                {
                    zaldaNia.Utils.IListEnumerable<IPoint> points = EdgeEndpoints.GetPathPoints(edge);
                    // Each consecutive point pair adds the rectangle spanned by the two points.
                    // Points (0,0) and (10,4) add the box from 0,0 to 10,4.
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        bounds += new RectD(PointConversions.ToPointD(points[i]), PointConversions.ToPointD(points[i + 1]));
                    }
                }

                var label = item as ILabel;
                if (label != null)
                {
                    bounds += LabelGeometryHelper.GetBounds(EdgeEndpoints.GetLabelLayout(label));
                }
            }

            layout.SetBounds(GeometryExtensions.ToBoxRect(bounds));
        }

    }
}
