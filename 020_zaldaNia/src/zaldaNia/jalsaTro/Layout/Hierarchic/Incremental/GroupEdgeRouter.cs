using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Splits an edge that spans more than one layer into a chain through one bend node per layer
	/// between its ends (the item factory's long edges), and after routing joins each chain back
	/// into its edge, with a bend where each of its bend nodes was placed.
	/// </summary>
	internal sealed class GroupEdgeRouter
	{
		private readonly List<Chain> chains = new List<Chain>();

		private readonly Dictionary<Node, Chain> chainOf = new Dictionary<Node, Chain>();

		internal void Prepare(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		/// <summary>
		/// Splits the edge (running downward) into a chain; the edge itself becomes the first link.
		/// Returns the links from the source down.
		/// </summary>
		internal EdgeList SplitEdge(LayoutGraph graph, Edge edge, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory, bool fromSource)
		{
			Node target = edge.Target;
			int first = ldp.GetNodeData(edge.Source).Layer + 1;
			int last = ldp.GetNodeData(target).Layer - 1;
			Chain chain = new Chain(edge, target);
			EdgeList links = new EdgeList(edge);
			Node previous = null;
			for (int layer = first; layer <= last; layer++)
			{
				Node dummy = itemFactory.CreateDummyNode(layers.GetRow(layer), edge);
				chain.Dummies.Add(dummy);
				chainOf[dummy] = chain;
				if (previous == null)
				{
					graph.ChangeEdge(edge, edge.Source, dummy);
				}
				else
				{
					links.Add(itemFactory.CreateEdge(previous, dummy));
				}
				previous = dummy;
			}
			if (previous != null)
			{
				links.Add(itemFactory.CreateEdge(previous, target));
				chains.Add(chain);
			}
			return links;
		}

		/// <summary>The ends of a chain keep the ports of the edge; nothing is inserted at them.</summary>
		internal void InsertEndProxy(LayoutGraph graph, ILayer layer, IEdgeData edgeData, ILayeredItemFactory itemFactory, Node node, Edge edge)
		{
		}

		/// <summary>
		/// A bend node of a layer taken out of the layers leaves its chain: its in link is drawn on
		/// to the node its out link reached.
		/// </summary>
		internal void RemoveBendNode(LayoutGraph graph, ILayerList layers, Node node, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			Chain chain;
			if (!chainOf.TryGetValue(node, out chain) || node.InDegree != 1 || node.OutDegree != 1)
			{
				return;
			}
			Edge inLink = node.FirstInEdge;
			Node next = node.FirstOutEdge.Target;
			graph.ChangeEdge(inLink, inLink.Source, next);
			graph.RemoveNode(node);
			chain.Dummies.Remove(node);
			chainOf.Remove(node);
		}

		internal void Finish(LayoutGraph graph, IItemDataProvider ldp)
		{
			foreach (Chain chain in chains)
			{
				if (chain.Dummies.Count == 0 || chain.Edge.Graph != graph)
				{
					continue;
				}
				Node lastDummy = chain.Dummies[chain.Dummies.Count - 1];
				Point2D targetPoint = lastDummy.OutDegree > 0 ? graph.GetTargetPoint(lastDummy.FirstOutEdge) : new Point2D(0, 0);
				List<Point2D> bends = new List<Point2D>();
				foreach (Node dummy in chain.Dummies)
				{
					bends.Add(graph.GetCenter(dummy));
				}
				graph.ChangeEdge(chain.Edge, chain.Edge.Source, chain.Target);
				foreach (Node dummy in chain.Dummies)
				{
					graph.RemoveNode(dummy);
				}
				IEdgeLayout layout = graph.GetLayout(chain.Edge);
				layout.ClearPoints();
				foreach (Point2D bend in bends)
				{
					layout.AddPoint(bend.X, bend.Y);
				}
				graph.SetTargetPoint(chain.Edge, targetPoint);
			}
			chains.Clear();
			chainOf.Clear();
		}

		private sealed class Chain
		{
			internal readonly Edge Edge;

			internal readonly Node Target;

			internal readonly List<Node> Dummies = new List<Node>();

			internal Chain(Edge edge, Node target)
			{
				Edge = edge;
				Target = target;
			}
		}
	}
}
