using System.Linq;
using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The breadth-first layering of the readable version's graph algorithms, as a layouter calls
	/// it: a graph made through Graph, its layers from a list of core nodes.
	/// </summary>
	public class BfsTests
	{
		private static int[][] Indices(NodeList[] layers)
		{
			return layers.Select(l => l.ToNodeArray().Select(n => n.Index).ToArray()).ToArray();
		}

		[Test]
		public void LayersFollowTheEdgesInBothDirectionsFromTheCoreNodes()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode(), d = graph.CreateNode();
			graph.CreateNode();
			graph.CreateEdge(a, b);
			graph.CreateEdge(c, a);
			graph.CreateEdge(b, d);

			NodeList[] layers = Bfs.ComputeLayers(graph, new NodeList(a));

			Assert.That(Indices(layers), Is.EqualTo(new[] { new[] { 0 }, new[] { 1, 2 }, new[] { 3 } }));
		}

		[Test]
		public void DirectedLayersFollowOutgoingEdgesOnlyAndStopAtMaxLayers()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode(), d = graph.CreateNode();
			graph.CreateEdge(a, b);
			graph.CreateEdge(c, a);
			graph.CreateEdge(b, d);
			INodeMap ids = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.N]);

			NodeList[] layers = Bfs.ComputeLayers(graph, new NodeList(a), true, ids, 1);

			Assert.That(Indices(layers), Is.EqualTo(new[] { new[] { 0 } }));
			Assert.That(new[] { a, b, c, d }.Select(ids.GetInt), Is.EqualTo(new[] { 0, 1, -1, -1 }));
		}

		[Test]
		public void NodeIndicesCloseUpAfterARemoval()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode();
			Edge e = graph.CreateEdge(a, c);
			graph.CreateEdge(b, c);

			graph.RemoveNode(b);

			Assert.That(new[] { a.Index, c.Index, e.Index }, Is.EqualTo(new[] { 0, 1, 0 }));
			Assert.That(new[] { graph.N, graph.E, c.InDegree }, Is.EqualTo(new[] { 2, 1, 1 }));
		}
	}
}
