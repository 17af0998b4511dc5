using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// Proposes where a component of the partial layouter goes when the flow direction is considered. The layouter runs
	/// in the top-to-bottom orientation, so the component is put below every placed node that has an edge into it (its
	/// placed predecessors), at least the distance apart; without placed predecessors it is put above its placed
	/// successors. Written from its callers (PartialLayouter.ComputeComponentPosition reads the proposed center from the
	/// first segment of the result).
	/// </summary>
	public class DirectedComponentPlacer
	{
		private double distance;

		public virtual void SetDistance(double distance)
		{
			this.distance = distance;
		}

		/// <summary>
		/// The result's segments run from the proposed center to each placed neighbour's center, predecessors first;
		/// it is empty when the component has no placed neighbour. With <paramref name="considerAlignment"/> the center
		/// takes the x of the placed neighbour nearest to the desired x.
		/// </summary>
		public virtual RouteResult Place(LayoutGraph graph, NodeList component, NodeList placedList, INodeMap placedNodes, DataMap outerEdges, Point2D desired, bool considerAlignment, ComponentPlacement placement, INodeMap partialGroupNodes, INodeMap sizes)
		{
			RouteResult result = new RouteResult();
			Node first = component.FirstNode();
			double height;
			if (partialGroupNodes.GetBool(first) && sizes != null && sizes.Get(first) != null)
			{
				height = ((Dimension2D)sizes.Get(first)).Height;
			}
			else
			{
				height = LayoutHelper.GetBoundingBox(graph, component.Nodes()).Height;
			}
			INodeMap members = MapFactory.CreateHashedNodeMap();
			INodeCursor memberCursor = component.Nodes();
			while (memberCursor.Ok)
			{
				members.SetBool(memberCursor.Node, true);
				memberCursor.Next();
			}
			NodeList predecessors = new NodeList();
			NodeList successors = new NodeList();
			EdgeList edges = (EdgeList)outerEdges.Get(component);
			if (edges != null)
			{
				IEdgeCursor edgeCursor = edges.Edges();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					if (members.GetBool(edge.Target) && !members.GetBool(edge.Source) && placedNodes.GetBool(edge.Source))
					{
						predecessors.Add(edge.Source);
					}
					else if (members.GetBool(edge.Source) && !members.GetBool(edge.Target) && placedNodes.GetBool(edge.Target))
					{
						successors.Add(edge.Target);
					}
					edgeCursor.Next();
				}
			}
			double y = desired.Y;
			if (!predecessors.Empty)
			{
				INodeCursor nodeCursor = predecessors.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					y = Math.Max(y, graph.GetY(node) + graph.GetHeight(node) + distance + height / 2d);
					nodeCursor.Next();
				}
			}
			else if (!successors.Empty)
			{
				INodeCursor nodeCursor = successors.Nodes();
				while (nodeCursor.Ok)
				{
					y = Math.Min(y, graph.GetY(nodeCursor.Node) - distance - height / 2d);
					nodeCursor.Next();
				}
			}
			double x = desired.X;
			if (considerAlignment)
			{
				NodeList neighbours = predecessors.Empty ? successors : predecessors;
				double bestDelta = double.MaxValue;
				INodeCursor nodeCursor = neighbours.Nodes();
				while (nodeCursor.Ok)
				{
					double centerX = graph.GetCenterX(nodeCursor.Node);
					if (Math.Abs(centerX - desired.X) < bestDelta)
					{
						bestDelta = Math.Abs(centerX - desired.X);
						x = centerX;
					}
					nodeCursor.Next();
				}
			}
			Point2D center = new Point2D(x, y);
			INodeCursor predecessorCursor = predecessors.Nodes();
			while (predecessorCursor.Ok)
			{
				result.Add(new LineSegment(center, graph.GetCenter(predecessorCursor.Node)));
				predecessorCursor.Next();
			}
			INodeCursor successorCursor = successors.Nodes();
			while (successorCursor.Ok)
			{
				result.Add(new LineSegment(center, graph.GetCenter(successorCursor.Node)));
				successorCursor.Next();
			}
			return result;
		}

		/// <summary>
		/// The area in which a component is to be placed, with the point it would best go to.
		/// </summary>
		public class PlacementArea : RectangleD
		{
			private readonly Point2D desired;

			public PlacementArea(double x, double y, double width, double height, Point2D desired) : base(x, y, width, height)
			{
				this.desired = desired;
			}

			public virtual Point2D Desired
			{
				get { return desired; }
			}
		}
	}
}
