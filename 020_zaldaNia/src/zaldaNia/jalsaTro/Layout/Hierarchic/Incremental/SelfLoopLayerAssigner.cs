using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

/// <summary>
/// The hierarchic core's self-loop support, under the name the core gives it
/// (<c>global::LayerAssigner</c>; the grouped layerer's own <c>LayerAssigner</c> is its layer
/// compaction). Self-loops take no part in layering (<see cref="HideSelfLoops"/> /
/// <see cref="UnhideSelfLoops"/> around it); the item factory hands each one to
/// <see cref="ProcessEdge"/>, which keeps it hidden until the end of the run. The port
/// distributor places its ends (<see cref="GetSelfLoopPorts"/>), and at the end it is shown again
/// and routed around the node's north-east corner.
/// </summary>
internal sealed class LayerAssigner
{
	private const double LoopDistance = 10.0;

	private readonly List<Edge> hidden = new List<Edge>();

	private readonly List<Edge> loops = new List<Edge>();

	private readonly Dictionary<Node, SelfLoopPorts> ports = new Dictionary<Node, SelfLoopPorts>();

	internal void HideSelfLoops(Graph graph)
	{
		hidden.Clear();
		for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
		{
			if (ec.Edge.Source == ec.Edge.Target)
			{
				hidden.Add(ec.Edge);
			}
		}
		foreach (Edge loop in hidden)
		{
			graph.Hide(loop);
		}
	}

	internal void UnhideSelfLoops(Graph graph)
	{
		foreach (Edge loop in hidden)
		{
			graph.Unhide(loop);
		}
		hidden.Clear();
	}

	internal void Prepare(LayoutGraph graph)
	{
		loops.Clear();
		ports.Clear();
	}

	internal void ProcessEdge(LayoutGraph graph, Edge loop)
	{
		if (loops.Contains(loop))
		{
			return;
		}
		loops.Add(loop);
		graph.Hide(loop);
	}

	internal void Prepare(LayoutGraph graph, IItemDataProvider ldp)
	{
		ports.Clear();
	}

	internal bool HasSelfLoop(Node node)
	{
		foreach (Edge loop in loops)
		{
			if (loop.Source == node)
			{
				return true;
			}
		}
		return false;
	}

	internal SelfLoopPorts GetSelfLoopPorts(LayoutGraph graph, Node node)
	{
		SelfLoopPorts nodePorts;
		if (!ports.TryGetValue(node, out nodePorts))
		{
			nodePorts = new SelfLoopPorts(graph.GetNodeLayout(node));
			foreach (Edge loop in loops)
			{
				if (loop.Source == node)
				{
					nodePorts.Add(loop);
				}
			}
			ports[node] = nodePorts;
		}
		return nodePorts;
	}

	internal void Prepare(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
	{
	}

	/// <summary>Shows the self-loops again.</summary>
	internal void Cleanup(LayoutGraph graph)
	{
		foreach (Edge loop in loops)
		{
			graph.Unhide(loop);
		}
	}

	/// <summary>Routes each self-loop from its north port up, around the corner, and into its east port.</summary>
	internal void Cleanup(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
	{
		Dictionary<Node, int> count = new Dictionary<Node, int>();
		foreach (Edge loop in loops)
		{
			Node node = loop.Source;
			SelfLoopPorts nodePorts = GetSelfLoopPorts(graph, node);
			int index;
			count.TryGetValue(node, out index);
			count[node] = index + 1;
			SidePortList north = nodePorts.GetTrailingPorts(0);
			SidePortList east = nodePorts.GetLeadingPorts(1);
			Point2D source = north.GetPoint(north.NextPosition(), 0);
			Point2D target = east.GetPoint(east.NextPosition(), 0);
			Point2D center = graph.GetCenter(node);
			double distance = LoopDistance * (index + 1);
			IEdgeLayout layout = graph.GetLayout(loop);
			layout.ClearPoints();
			layout.AddPoint(center.X + source.X, center.Y + source.Y - distance);
			layout.AddPoint(center.X + target.X + distance, center.Y + source.Y - distance);
			layout.AddPoint(center.X + target.X + distance, center.Y + target.Y);
			graph.SetSourcePoint(loop, source);
			graph.SetTargetPoint(loop, target);
		}
		loops.Clear();
		ports.Clear();
	}
}
