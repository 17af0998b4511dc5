/*
 * Keeps node-order constraints in three collections that ReadPairs rebuilds from the graph's
 * memento on each Prepare or Apply call. Apply re-sorts every layer in place with those rules. The
 * comparer applies the same rules and otherwise falls back to the nodes' current positions.
 * Dispose empties the collections. Both ordering paths read the shared collections through
 * IsOrdered, so they depend on the state left by the last ReadPairs.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The sequence constraints read from the node order history's memento (see
	/// <see cref="DefaultNodeOrder"/>): the pairs of node ids become pairs of nodes (through the
	/// graph's node ids, else the node itself), and a node placed at the start (end) of its layer goes before (after) the
	/// others; a node taken out of the order has none. Unless
	/// inter-group constraints are kept, a pair of nodes in different groups is dropped.
	/// </summary>
	internal sealed class InterGroupConstraintProvider : SequenceConstraints
	{
		private readonly bool keepInterGroupConstraints;

		/// <summary>
		/// Maps a node to the nodes that must come after it in its layer. It only holds pairs whose
		/// two ids both resolved to nodes still in the order.
		/// </summary>
		private readonly Dictionary<Node, HashSet<Node>> successors = new Dictionary<Node, HashSet<Node>>();

		private readonly HashSet<Node> atStart = new HashSet<Node>();

		private readonly HashSet<Node> atEnd = new HashSet<Node>();

		internal InterGroupConstraintProvider(bool keepInterGroupConstraints)
		{
			this.keepInterGroupConstraints = keepInterGroupConstraints;
		}

		private void ReadPairs(LayoutGraph graph)
		{
			// Clearing comes first, so a graph without a memento leaves no constraints from an
			// earlier call.
			successors.Clear();
			atStart.Clear();
			atEnd.Clear();
			IDataAccessor mementoDp = graph.GetDataProvider(SequenceConstraintKeys.FactoryDpKey);
			DefaultNodeOrder.Memento memento = mementoDp == null ? null : mementoDp.Get(graph) as DefaultNodeOrder.Memento;
			if (memento == null)
			{
				return;
			}
			IDataAccessor ids = graph.GetDataProvider(LayouterKeys.NodeIdDpKey);
			IDataAccessor groups = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			Dictionary<object, Node> nodes = new Dictionary<object, Node>();
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				// Without an id provider the node object itself serves as the id, so the memento's
				// pairs and sets must then hold nodes.
				object id = ids == null ? nc.Node : ids.Get(nc.Node);
				// Removed ids never enter the lookup, so any pair naming one fails the lookup
				// below and is dropped as well.
				if (id != null && !memento.Removed.Contains(id))
				{
					nodes[id] = nc.Node;
					if (memento.AtStart.Contains(id))
					{
						atStart.Add(nc.Node);
					}
					if (memento.AtEnd.Contains(id))
					{
						atEnd.Add(nc.Node);
					}
				}
			}
			foreach (object[] pair in memento.Pairs)
			{
				Node first, second;
				if (pair[0] == null || pair[1] == null || !nodes.TryGetValue(pair[0], out first) || !nodes.TryGetValue(pair[1], out second))
				{
					continue;
				}
				// Equals also treats two null parent ids as the same group, so pairs between nodes
				// that both lack a parent are kept.
				if (!keepInterGroupConstraints && groups != null && !Equals(groups.Get(first), groups.Get(second)))
				{
					continue;
				}
				HashSet<Node> set;
				if (!successors.TryGetValue(first, out set))
				{
					successors[first] = set = new HashSet<Node>();
				}
				set.Add(second);
			}
		}

		internal override void Apply(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			ReadPairs(graph);
			for (int i = 0; i < layers.Size(); i++)
			{
				NodeList list = layers.GetRow(i).List;
				Node[] order = list.ToNodeArray();
				// Stable insertion: each node moves left only past nodes it must precede.
				for (int k = 1; k < order.Length; k++)
				{
					Node node = order[k];
					int j = k;
					// A node shifts left only while it must precede its left neighbour. For
					// example, with [a, b, c] and only c at start, c passes b, then a, giving [c,
					// a, b]. It stops at the first neighbour it need not precede.
					while (j > 0 && IsOrdered(graph, node, order[j - 1]))
					{
						order[j] = order[j - 1];
						j--;
					}
					order[j] = node;
				}
				list.Clear();
				foreach (Node node in order)
				{
					list.Add(node);
				}
			}
		}

		internal override bool IsOrdered(Graph graph, Node left, Node right)
		{
			HashSet<Node> set;
			// There are three rules: an explicit pair; left at start while right is not; right at
			// end while left is not. Two nodes that are both at start (or both at end) are
			// unordered by these rules.
			return successors.TryGetValue(left, out set) && set.Contains(right)
				|| atStart.Contains(left) && !atStart.Contains(right)
				|| atEnd.Contains(right) && !atEnd.Contains(left);
		}

		internal override void Prepare(LayoutGraph graph, IItemDataProvider ldp, bool sameLayerEdges)
		{
			ReadPairs(graph);
		}

		internal override void Restore(LayoutGraph graph, IItemDataProvider ldp, bool sameLayerEdges)
		{
		}

		/// <summary>
		/// Every range gets offset 0 and scale 1, which leaves the coordinates as they are.
		/// </summary>
		internal override void GetCoordinateRanges(LayoutGraph graph, int[] offsets, int[] scales)
		{
			for (int i = 0; i < offsets.Length; i++)
			{
				offsets[i] = 0;
				scales[i] = 1;
			}
		}

		internal override IComparer GetComparer(Graph graph, DoublyLinkedList[] layers, int[] positions)
		{
			return new ConstraintComparer(this, graph, positions);
		}

		internal override void Dispose()
		{
			successors.Clear();
			atStart.Clear();
			atEnd.Clear();
		}

		private sealed class ConstraintComparer : IComparer
		{
			private readonly InterGroupConstraintProvider owner;

			private readonly Graph graph;

			private readonly int[] positions;

			internal ConstraintComparer(InterGroupConstraintProvider owner, Graph graph, int[] positions)
			{
				this.owner = owner;
				this.graph = graph;
				this.positions = positions;
			}

			public int Compare(object a, object b)
			{
				Node n1 = (Node) a;
				Node n2 = (Node) b;
				if (owner.IsOrdered(graph, n1, n2))
				{
					return -1;
				}
				if (owner.IsOrdered(graph, n2, n1))
				{
					return 1;
				}
				// Without a constraint either way, the nodes keep their given order, so positions
				// must have an entry at every compared node's Index.
				return positions[n1.Index].CompareTo(positions[n2.Index]);
			}
		}
	}
}
