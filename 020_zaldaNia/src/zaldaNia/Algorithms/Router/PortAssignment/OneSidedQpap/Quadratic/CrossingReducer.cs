using System;
using zaldaNia.Algorithms;
namespace zaldaNia.Algorithms.Router.PortAssignment.OneSidedQpap.Quadratic
{
	/// <summary>
	/// Computes how the weighted number of edge crossings changes when a node is moved within a one-sided ordering.
	/// </summary>
	internal class CrossingReducer
	{
		private readonly IOrderConstraints orderConstraints;
		private readonly int[] sourcePortPositions;
		private readonly int[] targetPortPositions;
		private readonly double[] priorities;
		private readonly ILayoutDataProvider layoutData;
		private readonly int[] nodePositions;
		private readonly LayoutGraph graph;
		internal IDataProvider FixedNodes;
		/// <summary>
		/// Create a new instance based on the given input.
		/// </summary>
		/// <param name="graph">The graph that contains the ordered nodes.</param>
		/// <param name="nodePositions">The position of each node in the ordering, -1 for nodes outside of it.</param>
		/// <param name="layoutData">Provides the layout information of the nodes.</param>
		/// <param name="orderConstraints">Additional order constraints. May be null.</param>
		/// <param name="sourcePortPos">The port index of the source of each edge. May be null.</param>
		/// <param name="targetPortPos">The port index of the target of each edge. May be null.</param>
		/// <param name="priorities">Determines how costly a crossing of a certain edge is.</param>
		internal CrossingReducer(LayoutGraph graph, int[] nodePositions, ILayoutDataProvider layoutData,
			IOrderConstraints orderConstraints, int[] sourcePortPos, int[] targetPortPos, double[] priorities)
		{
			this.nodePositions = nodePositions;
			this.layoutData = layoutData;
			this.graph = graph;
			this.orderConstraints = orderConstraints;
			sourcePortPositions = sourcePortPos;
			targetPortPositions = targetPortPos;
			this.priorities = priorities;
		}
		/// <summary>
		/// Determines whether the upper node has to stay above the lower node.
		/// </summary>
		internal virtual bool IsOrderFixed(Node upper, Node lower)
		{
			INodeData upperData = layoutData.GetNodeData(upper);
			INodeData lowerData = layoutData.GetNodeData(lower);
			if (!ReferenceEquals(upperData.GetGroupId(), lowerData.GetGroupId()))
			{
				return true;
			}
			if (upperData.Type == NodeDataType.GroupBeginNode || lowerData.Type == NodeDataType.GroupEndNode)
			{
				return true;
			}
			var upperKey = upperData.GetSortKey();
			var lowerKey = lowerData.GetSortKey();
			if (upperKey != null && lowerKey != null && upperKey.CompareTo(lowerKey) > 0)
			{
				return true;
			}
			if (orderConstraints != null && orderConstraints.IsConstrained(graph, lower, upper))
			{
				return true;
			}
			return AreBothMovable(upper, lower) && graph.GetWeight(upper) > graph.GetWeight(lower);
		}
		private bool AreBothMovable(Node first, Node second)
		{
			if (FixedNodes == null)
			{
				return false;
			}
			if (FixedNodes.GetBool(first))
			{
				return false;
			}
			return !FixedNodes.GetBool(second);
		}
		/// <summary>
		/// Determines whether the node of the given cell may be moved by the given amount.
		/// </summary>
		internal virtual bool CanMove(ListCell cell, int amount)
		{
			if (amount == 0)
			{
				return true;
			}
			bool goUp = amount < 0;
			Node node = (Node)cell.Info;
			ListCell current = cell;
			for (int i = 0; i < Math.Abs(amount); i++)
			{
				current = goUp ? current.Predecessor() : current.Successor();
				if (current == null)
				{
					return false;
				}
				Node other = (Node)current.Info;
				if (IsOrderFixed(goUp ? node : other, goUp ? other : node))
				{
					return false;
				}
			}
			return true;
		}
		private bool HasPortPosition(Edge edge, bool atSource)
		{
			if (atSource)
			{
				return sourcePortPositions != null && sourcePortPositions[edge.GetIndex()] > 0;
			}
			return targetPortPositions != null && targetPortPositions[edge.GetIndex()] > 0;
		}
		private int GetPortPosition(Edge edge, bool atSource)
		{
			if (atSource)
			{
				return sourcePortPositions[edge.GetIndex()];
			}
			return targetPortPositions[edge.GetIndex()];
		}
		/// <summary>
		/// Calculates the difference in crossings for moving the node of the given cell.
		/// </summary>
		/// <param name="cell">The cell of the node to move.</param>
		/// <param name="amount">The number of positions to move.</param>
		/// <param name="incoming">Whether the incoming or the outgoing edges of the nodes are considered.</param>
		/// <returns>The difference in crossings. Negative values imply that the move would reduce
		/// the weighted number of crossings.</returns>
		internal virtual double ComputeCrossingDifference(ListCell cell, int amount, bool incoming)
		{
			if (amount == 0)
			{
				return 0d;
			}
			Node node = (Node)cell.Info;
			IEdgeCursor nodeEdges = GetEdges(node, incoming);
			if (nodeEdges == null)
			{
				return 0d;
			}
			NodeList passedNodes = new NodeList();
			ListCell current = cell;
			for (int i = 0; i < Math.Abs(amount); i++)
			{
				current = amount < 0 ? current.Predecessor() : current.Successor();
				if (current == null)
				{
					break;
				}
				passedNodes.Add(current.Info);
			}
			int oldPosition = nodePositions[node.GetIndex()];
			int newPosition = amount > 0 ? oldPosition + amount + 1 : oldPosition + amount - 1;
			double difference = 0d;
			for (INodeCursor cursor = passedNodes.Nodes(); cursor.Ok(); cursor.Next())
			{
				IEdgeCursor otherEdges = GetEdges(cursor.Node, incoming);
				if (otherEdges != null)
				{
					difference += ComputeCrossingDifference(node, oldPosition, newPosition, nodeEdges, otherEdges, incoming);
				}
			}
			return difference;
		}
		private double ComputeCrossingDifference(Node node, int oldPosition, int newPosition, IEdgeCursor nodeEdges,
			IEdgeCursor otherEdges, bool incoming)
		{
			double difference = 0d;
			for (nodeEdges.ToFirst(); nodeEdges.Ok(); nodeEdges.Next())
			{
				Edge edge = nodeEdges.Edge;
				int farPosition = nodePositions[edge.Opposite(node).GetIndex()];
				bool edgeReturns = farPosition == -1;
				for (otherEdges.ToFirst(); otherEdges.Ok(); otherEdges.Next())
				{
					Edge other = otherEdges.Edge;
					int otherNearPosition = nodePositions[incoming ? other.Target.GetIndex() : other.Source.GetIndex()];
					int otherFarPosition = nodePositions[incoming ? other.Source.GetIndex() : other.Target.GetIndex()];
					bool otherReturns = otherFarPosition == -1;
					bool crossesBefore, crossesAfter;
					if (!edgeReturns && !otherReturns)
					{
						crossesBefore = Crosses(edge, oldPosition, farPosition, other, otherNearPosition, otherFarPosition, incoming);
						crossesAfter = Crosses(edge, newPosition, farPosition, other, otherNearPosition, otherFarPosition, incoming);
					}
					else if (edgeReturns && otherReturns)
					{
						EdgeSpan span = new EdgeSpan(this, edge, incoming);
						EdgeSpan otherSpan = new EdgeSpan(this, other, incoming);
						if (span.SharesFirstEdge(otherSpan))
						{
							continue;
						}
						crossesBefore = Crosses(span, otherSpan, incoming);
						span.Move(node, oldPosition, newPosition);
						otherSpan.Move(node, oldPosition, newPosition);
						crossesAfter = Crosses(span, otherSpan, incoming);
					}
					else if (edgeReturns)
					{
						EdgeSpan span = new EdgeSpan(this, edge, incoming);
						crossesBefore = Crosses(span, other, otherNearPosition, incoming);
						span.Move(node, oldPosition, newPosition);
						crossesAfter = Crosses(span, other, otherNearPosition, incoming);
					}
					else
					{
						EdgeSpan otherSpan = new EdgeSpan(this, other, incoming);
						crossesBefore = Crosses(otherSpan, edge, oldPosition, incoming);
						otherSpan.Move(node, oldPosition, newPosition);
						crossesAfter = Crosses(otherSpan, edge, newPosition, incoming);
					}
					if (crossesBefore != crossesAfter)
					{
						double cost = GetCrossingCost(edge, other);
						difference += crossesAfter ? cost : -cost;
					}
				}
			}
			return difference;
		}
		private IEdgeCursor GetEdges(Node node, bool incoming)
		{
			if (incoming)
			{
				if (node.InDegree() == 0)
				{
					return null;
				}
				return node.GetInEdges(null);
			}
			if (node.OutDegree() == 0)
			{
				return null;
			}
			return node.GetOutEdges(null);
		}
		private double GetCrossingCost(Edge first, Edge second)
		{
			return priorities[first.GetIndex()] * priorities[second.GetIndex()];
		}
		private bool Crosses(Edge first, int firstNear, int firstFar, Edge second, int secondNear, int secondFar, bool incoming)
		{
			if (firstNear < secondNear)
			{
				if (firstFar > secondFar)
				{
					return true;
				}
				if (firstFar == secondFar)
				{
					return !IsPortBefore(first, second, incoming);
				}
				return false;
			}
			if (firstNear == secondNear)
			{
				return false;
			}
			if (firstFar < secondFar)
			{
				return true;
			}
			if (firstFar == secondFar)
			{
				return !IsPortBefore(second, first, incoming);
			}
			return false;
		}
		private bool Crosses(EdgeSpan span, Edge edge, int position, bool incoming)
		{
			int start = span.FirstPosition();
			int end = span.SecondPosition();
			if (position < start || position > end)
			{
				return false;
			}
			if (position == start)
			{
				return !IsPortBefore(edge, span.FirstEdge(), !incoming);
			}
			if (position == end)
			{
				return !IsPortBefore(span.SecondEdge(), edge, !incoming);
			}
			return true;
		}
		private bool Crosses(EdgeSpan first, EdgeSpan second, bool incoming)
		{
			int firstStart = first.FirstPosition();
			int secondStart = second.FirstPosition();
			int firstEnd = first.SecondPosition();
			int secondEnd = second.SecondPosition();
			if (firstStart > secondEnd || firstEnd < secondStart)
			{
				return false;
			}
			if (firstStart < secondStart && firstEnd > secondEnd)
			{
				return false;
			}
			if (secondStart < firstStart && secondEnd > firstEnd)
			{
				return false;
			}
			if (firstStart == secondStart && firstEnd == secondEnd)
			{
				if (!IsPortBefore(first.FirstEdge(), second.FirstEdge(), !incoming))
				{
					return !IsPortBefore(first.SecondEdge(), second.SecondEdge(), !incoming);
				}
				return !IsPortBefore(second.SecondEdge(), first.SecondEdge(), !incoming);
			}
			if (firstStart == secondStart)
			{
				Edge firstEdge = first.FirstEdge();
				Edge secondEdge = second.FirstEdge();
				if (secondEnd >= firstEnd)
				{
					return !IsPortBefore(secondEdge, firstEdge, !incoming);
				}
				return !IsPortBefore(firstEdge, secondEdge, !incoming);
			}
			if (firstEnd == secondEnd)
			{
				Edge firstEdge = first.SecondEdge();
				Edge secondEdge = second.SecondEdge();
				if (secondStart >= firstStart)
				{
					return !IsPortBefore(secondEdge, firstEdge, !incoming);
				}
				return !IsPortBefore(firstEdge, secondEdge, !incoming);
			}
			if (firstStart == secondEnd)
			{
				return !IsPortBefore(second.SecondEdge(), first.FirstEdge(), !incoming);
			}
			if (firstEnd == secondStart)
			{
				return !IsPortBefore(first.SecondEdge(), second.FirstEdge(), !incoming);
			}
			return true;
		}
		/// <summary>
		/// Compares two edges with respect to their preferred port positions.
		/// </summary>
		/// <returns>Returns true, if the first edge is placed before the second one or if one of them has no preference.</returns>
		private bool IsPortBefore(Edge first, Edge second, bool atSource)
		{
			if (!HasPortPosition(first, atSource) || !HasPortPosition(second, atSource))
			{
				return true;
			}
			return GetPortPosition(first, atSource) < GetPortPosition(second, atSource);
		}
		internal static Edge GetPairedEdge(Edge edge, bool incoming)
		{
			if (incoming)
			{
				if (edge.TargetLink != null)
				{
					return edge.TargetLink;
				}
				return edge.AlternativeTargetLink;
			}
			if (edge.SourceLink != null)
			{
				return edge.SourceLink;
			}
			return edge.AlternativeSourceLink;
		}
		private class PortEnd
		{
			internal Edge Edge;
			internal Node Node;
			internal int Position;
		}
		/// <summary>
		/// An edge that leaves and returns to the same side, given by its two ends sorted by position.
		/// </summary>
		private class EdgeSpan
		{
			private PortEnd firstEnd;
			private PortEnd secondEnd;
			private readonly CrossingReducer owner;
			internal EdgeSpan(CrossingReducer owner, Edge edge, bool incoming)
			{
				this.owner = owner;
				Edge pairedEdge = GetPairedEdge(edge, incoming);
				Node node = incoming ? edge.Target : edge.Source;
				Node pairedNode = incoming ? pairedEdge.Target : pairedEdge.Source;
				int position = owner.nodePositions[node.GetIndex()];
				int pairedPosition = owner.nodePositions[pairedNode.GetIndex()];
				firstEnd = new PortEnd();
				secondEnd = new PortEnd();
				if (position < pairedPosition)
				{
					firstEnd.Edge = edge;
					firstEnd.Node = node;
					firstEnd.Position = position;
					secondEnd.Edge = pairedEdge;
					secondEnd.Node = pairedNode;
					secondEnd.Position = pairedPosition;
				}
				else
				{
					firstEnd.Edge = pairedEdge;
					firstEnd.Node = pairedNode;
					firstEnd.Position = pairedPosition;
					secondEnd.Edge = edge;
					secondEnd.Node = node;
					secondEnd.Position = position;
				}
			}
			internal virtual Edge FirstEdge()
			{
				return firstEnd.Edge;
			}
			internal virtual Edge SecondEdge()
			{
				return secondEnd.Edge;
			}
			internal virtual int FirstPosition()
			{
				return firstEnd.Position;
			}
			internal virtual int SecondPosition()
			{
				return secondEnd.Position;
			}
			/// <summary>
			/// Updates the positions of the ends after the given node has been moved.
			/// </summary>
			internal virtual void Move(Node node, int oldPosition, int newPosition)
			{
				if (node == firstEnd.Node || node == secondEnd.Node)
				{
					if (firstEnd.Position == oldPosition)
					{
						firstEnd.Position = newPosition;
					}
					else if (secondEnd.Position == oldPosition)
					{
						secondEnd.Position = newPosition;
					}
					if (firstEnd.Position > secondEnd.Position)
					{
						PortEnd swap = secondEnd;
						secondEnd = firstEnd;
						firstEnd = swap;
					}
					return;
				}
				if (firstEnd.Position != newPosition && secondEnd.Position != newPosition)
				{
					return;
				}
				int shiftedPosition = newPosition < oldPosition ? newPosition - 1 : newPosition + 1;
				if (firstEnd.Position != newPosition)
				{
					secondEnd.Position = shiftedPosition;
				}
				else
				{
					firstEnd.Position = shiftedPosition;
				}
			}
			internal virtual bool SharesFirstEdge(EdgeSpan other)
			{
				return FirstEdge() == other.FirstEdge() || FirstEdge() == other.SecondEdge();
			}
		}
	}
}
