using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Lets <see cref="OrganicLayouter"/> lay out only the core of a graph and add the trees hanging from it afterwards.
	/// <see cref="Prepare"/> hides the leaves one after the other (a node with one edge, again and again, so whole
	/// branches go); <see cref="Finish"/> puts them back in the reverse order, each leaf around the node it hangs from,
	/// the leaves of one node spread evenly around it at the distance of the two nodes' half diagonals. Written from
	/// its caller (OrganicLayouter, when its tree beautifier is activated).
	/// </summary>
	public class TreeBeautifier
	{
		private readonly LayoutGraph graph;
		private readonly List<Node> leaves = new List<Node>();
		private readonly List<Edge> leafEdges = new List<Edge>();

		public TreeBeautifier(LayoutGraph graph)
		{
			this.graph = graph;
		}

		public virtual void Prepare()
		{
			bool found = true;
			while (found && graph.NodeCount > 2)
			{
				found = false;
				foreach (Node node in graph.GetNodeArray())
				{
					if (node.Degree == 1 && graph.NodeCount > 2)
					{
						Edge edge = node.FirstOutEdge ?? node.FirstInEdge;
						leaves.Add(node);
						leafEdges.Add(edge);
						graph.Hide(edge);
						graph.Hide(node);
						found = true;
					}
				}
			}
		}

		public virtual void Finish()
		{
			Dictionary<Node, int> placed = new Dictionary<Node, int>();
			Dictionary<Node, int> count = new Dictionary<Node, int>();
			for (int i = 0; i < leaves.Count; i++)
			{
				Node parent = leafEdges[i].GetOpposite(leaves[i]);
				int c;
				count.TryGetValue(parent, out c);
				count[parent] = c + 1;
			}
			for (int i = leaves.Count - 1; i >= 0; i--)
			{
				Node leaf = leaves[i];
				Edge edge = leafEdges[i];
				graph.Unhide(leaf);
				graph.Unhide(edge);
				Node parent = edge.GetOpposite(leaf);
				int number;
				placed.TryGetValue(parent, out number);
				placed[parent] = number + 1;
				double angle = 2d * Math.PI * number / count[parent];
				double distance = (Diagonal(parent) + Diagonal(leaf)) / 2d;
				graph.SetCenter(leaf, graph.GetCenterX(parent) + Math.Cos(angle) * distance, graph.GetCenterY(parent) + Math.Sin(angle) * distance);
				LayoutHelper.ResetPath(graph, edge);
			}
			leaves.Clear();
			leafEdges.Clear();
		}

		private double Diagonal(Node node)
		{
			return Math.Sqrt(graph.GetWidth(node) * graph.GetWidth(node) + graph.GetHeight(node) * graph.GetHeight(node));
		}
	}
}
