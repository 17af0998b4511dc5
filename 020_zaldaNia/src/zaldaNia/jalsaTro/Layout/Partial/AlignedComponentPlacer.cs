using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// Proposes a center for a component such that one of its nodes is aligned with a placed node it is connected to:
	/// the same center x (one above the other) or the same center y (side by side). Of the aligned centers that keep the
	/// component inside the area and the distance away from every placed node, the one nearest to the desired point
	/// wins. Written from its caller (PartialLayouter.ComputeComponentPosition, when node alignment is considered
	/// without a flow direction; the component arranger then places the component at the proposed center).
	/// </summary>
	public static class AlignedComponentPlacer
	{
		/// <summary>
		/// The result holds one segment from the proposed center to the node it aligns with, or is empty when no
		/// aligned center is free. With <paramref name="verticalOnly"/> only centers with the same x are tried.
		/// </summary>
		public static RouteResult Place(LayoutGraph graph, NodeList placedList, NodeList component, DirectedComponentPlacer.PlacementArea area, Point2D desired, bool verticalOnly, double distance)
		{
			RouteResult result = new RouteResult();
			RectangleBase bounds = LayoutHelper.GetBoundingBox(graph, component.Nodes());
			INodeMap placed = MapFactory.CreateHashedNodeMap();
			INodeCursor placedCursor = placedList.Nodes();
			while (placedCursor.Ok)
			{
				placed.SetBool(placedCursor.Node, true);
				placedCursor.Next();
			}
			Point2D best = null;
			Node bestNeighbour = null;
			double bestDistance = double.MaxValue;
			INodeCursor nodeCursor = component.Nodes();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				// The node's offset from the component's center stays the same when the component moves.
				double offsetX = graph.GetCenterX(node) - bounds.CenterX;
				double offsetY = graph.GetCenterY(node) - bounds.CenterY;
				IEdgeCursor edgeCursor = node.CreateEdgeCursor();
				while (edgeCursor.Ok)
				{
					Node neighbour = edgeCursor.Edge.GetOpposite(node);
					if (placed.GetBool(neighbour))
					{
						for (int axis = 0; axis < (verticalOnly ? 1 : 2); axis++)
						{
							Point2D center = axis == 0
								? new Point2D(graph.GetCenterX(neighbour) - offsetX, desired.Y)
								: new Point2D(desired.X, graph.GetCenterY(neighbour) - offsetY);
							double centerDistance = center.DistanceTo(desired);
							if (centerDistance < bestDistance && IsFree(graph, placedList, center, bounds, area, distance))
							{
								best = center;
								bestNeighbour = neighbour;
								bestDistance = centerDistance;
							}
						}
					}
					edgeCursor.Next();
				}
				nodeCursor.Next();
			}
			if (best != null)
			{
				result.Add(new LineSegment(best, graph.GetCenter(bestNeighbour)));
			}
			return result;
		}

		private static bool IsFree(LayoutGraph graph, NodeList placedList, Point2D center, RectangleBase bounds, RectangleD area, double distance)
		{
			double x = center.X - bounds.Width / 2d;
			double y = center.Y - bounds.Height / 2d;
			if (area != null && !area.Contains(x, y, bounds.Width, bounds.Height))
			{
				return false;
			}
			INodeCursor nodeCursor = placedList.Nodes();
			while (nodeCursor.Ok)
			{
				RectangleD nodeBounds = graph.GetBounds(nodeCursor.Node);
				// A placed node that encloses the whole component (its group) is no obstacle.
				if (!nodeBounds.Contains(x, y, bounds.Width, bounds.Height) && x < nodeBounds.X + nodeBounds.Width + distance && nodeBounds.X - distance < x + bounds.Width
					&& y < nodeBounds.Y + nodeBounds.Height + distance && nodeBounds.Y - distance < y + bounds.Height)
				{
					return false;
				}
				nodeCursor.Next();
			}
			return true;
		}
	}
}
