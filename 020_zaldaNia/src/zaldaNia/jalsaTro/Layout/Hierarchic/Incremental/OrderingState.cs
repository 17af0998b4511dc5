using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The order of a node's in and out edges for the crossing reducer, the same-layer ordering
	/// stage and the port distributor. It holds per node its layer and position (a negative layer
	/// marks a helper node) and per edge end a kind (-1 west, 0 no side, 1 east: the side its port
	/// constraint asks for) and a group (the edge group id as a number, 0 for none). An edge end
	/// on the west comes first, then the edges by the position of their opposite node, then by
	/// the opposite end's kind and group.
	/// </summary>
	internal sealed class OrderingState
	{
		private readonly int[] layerIndices;

		private readonly int[] positions;

		private readonly sbyte[] sourceKinds;

		private readonly int[] sourceGroups;

		private readonly sbyte[] targetKinds;

		private readonly int[] targetGroups;

		private OrderingState(int[] layerIndices, int[] positions, sbyte[] sourceKinds, int[] sourceGroups, sbyte[] targetKinds, int[] targetGroups)
		{
			this.layerIndices = layerIndices;
			this.positions = positions;
			this.sourceKinds = sourceKinds;
			this.sourceGroups = sourceGroups;
			this.targetKinds = targetKinds;
			this.targetGroups = targetGroups;
		}

		/// <summary>
		/// A state over arrays already filled (the port distributor's side ranks). The two modes
		/// are not read: the comparers are the same in every mode.
		/// </summary>
		internal static OrderingState Create(int[] layerIndices, int[] positions, sbyte[] sourceKinds, int[] sourceGroups, sbyte[] targetKinds, int[] targetGroups, int primaryMode, int secondaryMode)
		{
			return new OrderingState(layerIndices, positions, sourceKinds, sourceGroups, targetKinds, targetGroups);
		}

		/// <summary>
		/// A state that fills the layer and position of every node in the layers, and the kind and
		/// group of every edge end from its port constraints and edge groups.
		/// </summary>
		internal static OrderingState Create(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, int[] layerIndices, int[] positions, sbyte[] sourceKinds, int[] sourceGroups, sbyte[] targetKinds, int[] targetGroups, int primaryMode, int secondaryMode)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				int position = 0;
				for (INodeCursor nc = layers.GetRow(i).List.Nodes(); nc.Ok; nc.Next())
				{
					layerIndices[nc.Node.Index] = i;
					positions[nc.Node.Index] = position++;
				}
			}
			Dictionary<object, int> groupNumbers = new Dictionary<object, int>();
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				IEdgeData data = ldp.GetEdgeData(edge);
				if (data == null)
				{
					continue;
				}
				sourceKinds[edge.Index] = KindOf(data.Spc);
				targetKinds[edge.Index] = KindOf(data.Tpc);
				sourceGroups[edge.Index] = NumberOf(groupNumbers, data.SourceGroup);
				targetGroups[edge.Index] = NumberOf(groupNumbers, data.TargetGroup);
			}
			return new OrderingState(layerIndices, positions, sourceKinds, sourceGroups, targetKinds, targetGroups);
		}

		private static sbyte KindOf(PortConstraint pc)
		{
			if (pc == null || pc.AtAnySide)
			{
				return 0;
			}
			if (pc.Side == SideDirection.West)
			{
				return -1;
			}
			return (sbyte) (pc.Side == SideDirection.East ? 1 : 0);
		}

		private static int NumberOf(Dictionary<object, int> numbers, object groupId)
		{
			if (groupId == null)
			{
				return 0;
			}
			int number;
			if (!numbers.TryGetValue(groupId, out number))
			{
				number = numbers.Count + 1;
				numbers[groupId] = number;
			}
			return number;
		}

		/// <summary>The order of a node's out edges (outEdges) or in edges by their ends' kinds and opposite positions.</summary>
		internal IComparer GetPrimaryComparer(bool outEdges)
		{
			return new EndComparer(this, outEdges, false);
		}

		/// <summary>The order of a node's out edges (outEdges) or in edges by their edge groups.</summary>
		internal IComparer GetSecondaryComparer(bool outEdges)
		{
			return new EndComparer(this, outEdges, true);
		}

		/// <summary>The primary order of a node's in edges (inEdges) or out edges, then the secondary one.</summary>
		internal IComparer GetComparer(bool inEdges)
		{
			if (inEdges)
			{
				return new CrossingNumberInEdgeComparer(GetPrimaryComparer(false), GetSecondaryComparer(false));
			}
			return new CrossingNumberOutEdgeComparer(GetPrimaryComparer(true), GetSecondaryComparer(true));
		}

		private sealed class EndComparer : IComparer
		{
			private readonly OrderingState state;

			private readonly bool outEdges;

			private readonly bool byGroup;

			internal EndComparer(OrderingState state, bool outEdges, bool byGroup)
			{
				this.state = state;
				this.outEdges = outEdges;
				this.byGroup = byGroup;
			}

			public int Compare(object a, object b)
			{
				Edge e1 = (Edge) a;
				Edge e2 = (Edge) b;
				sbyte[] ownKinds = outEdges ? state.sourceKinds : state.targetKinds;
				sbyte[] farKinds = outEdges ? state.targetKinds : state.sourceKinds;
				int[] farGroups = outEdges ? state.targetGroups : state.sourceGroups;
				if (byGroup)
				{
					int[] ownGroups = outEdges ? state.sourceGroups : state.targetGroups;
					return ownGroups[e1.Index].CompareTo(ownGroups[e2.Index]);
				}
				int c = ownKinds[e1.Index].CompareTo(ownKinds[e2.Index]);
				if (c != 0)
				{
					return c;
				}
				Node far1 = outEdges ? e1.Target : e1.Source;
				Node far2 = outEdges ? e2.Target : e2.Source;
				c = state.positions[far1.Index].CompareTo(state.positions[far2.Index]);
				if (c != 0)
				{
					return c;
				}
				c = farKinds[e1.Index].CompareTo(farKinds[e2.Index]);
				return c != 0 ? c : farGroups[e1.Index].CompareTo(farGroups[e2.Index]);
			}
		}

		/// <summary>A node's out edges in the primary order, ties broken by a secondary comparer that can be replaced.</summary>
		internal class CrossingNumberOutEdgeComparer : IComparer
		{
			private readonly IComparer primary;

			private IComparer secondary;

			internal CrossingNumberOutEdgeComparer(IComparer primary, IComparer secondary)
			{
				this.primary = primary;
				this.secondary = secondary;
			}

			internal IComparer GetSecondaryComparer()
			{
				return secondary;
			}

			internal void SetSecondaryComparer(IComparer comparer)
			{
				secondary = comparer;
			}

			public int Compare(object a, object b)
			{
				int c = primary.Compare(a, b);
				return c != 0 || secondary == null ? c : secondary.Compare(a, b);
			}
		}

		/// <summary>A node's in edges in the primary order, ties broken by a secondary comparer that can be replaced.</summary>
		internal sealed class CrossingNumberInEdgeComparer : CrossingNumberOutEdgeComparer
		{
			internal CrossingNumberInEdgeComparer(IComparer primary, IComparer secondary) : base(primary, secondary)
			{
			}
		}

		/// <summary>Edges by the layer distance to their target (out edges) or from their source (in edges), nearest first.</summary>
		internal sealed class LayerSpanComparer : IComparer
		{
			private readonly IItemDataProvider ldp;

			private readonly bool outEdges;

			internal LayerSpanComparer(Graph graph, ILayerList layers, IItemDataProvider ldp, bool outEdges)
			{
				this.ldp = ldp;
				this.outEdges = outEdges;
			}

			public int Compare(object a, object b)
			{
				return Span((Edge) a).CompareTo(Span((Edge) b));
			}

			private int Span(Edge edge)
			{
				int span = ldp.GetNodeData(edge.Target).Layer - ldp.GetNodeData(edge.Source).Layer;
				return outEdges ? span : -span;
			}
		}

		/// <summary>Edges by a kind given per edge.</summary>
		internal sealed class EdgeKindComparer : IComparer
		{
			private readonly sbyte[] kinds;

			internal EdgeKindComparer(sbyte[] kinds)
			{
				this.kinds = kinds;
			}

			public int Compare(object a, object b)
			{
				return kinds[((Edge) a).Index].CompareTo(kinds[((Edge) b).Index]);
			}
		}

		/// <summary>Nodes by a number given per node (their swimlane).</summary>
		internal sealed class NodeNumberComparer : IComparer
		{
			private readonly int[] numbers;

			internal NodeNumberComparer(int[] numbers)
			{
				this.numbers = numbers;
			}

			public int Compare(object a, object b)
			{
				return numbers[((Node) a).Index].CompareTo(numbers[((Node) b).Index]);
			}
		}
	}
}
