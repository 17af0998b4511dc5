using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Partial;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The partial layouter as the diagrams' wrapper configures it to lay out marked nodes and their edges into the
	/// drawing (node alignment, group sizes applied, a least group height, one component per node, top to bottom).
	/// The layout graph checks the licence when it is made: without one it lists none of its nodes, so the layouter
	/// finds nothing to place and leaves the graph as it is. The run starts behind the check and ends there.
	/// </summary>
	public class PartialLayouterTests
	{
		[Test]
		public void TheWrappersPartialLayoutOfAnUnlicensedGraphLeavesItEmpty()
		{
			var layouter = new PartialLayouter
			{
				ConsiderNodeAlignment = true,
				ApplyGroupNodeSizes = true,
				MinimumGroupHeight = 10,
				SubgraphPartitionMode = PartitionMode.Single,
				SubgraphFlowDirection = zaldaNia.jalsaTro.Layout.Partial.FlowDirection.TopToBottom
			};
			var graph = new DefaultLayoutGraph();
			Node placed = graph.CreateNode(), added = graph.CreateNode();
			Edge edge = graph.CreateEdge(placed, added);
			INodeMap partialNodes = MapFactory.CreateHashedNodeMap();
			partialNodes.SetBool(added, true);
			IEdgeMap partialEdges = MapFactory.CreateHashedEdgeMap();
			partialEdges.SetBool(edge, true);
			graph.AddDataProvider(PartialLayouter.PartialNodesDpKey, partialNodes);
			graph.AddDataProvider(PartialLayouter.PartialEdgesDpKey, partialEdges);

			layouter.PerformLayout(graph);

			Assert.That(new[] { graph.N, graph.E }, Is.EqualTo(new[] { 0, 0 }));
		}
	}
}
