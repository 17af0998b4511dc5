using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The node priority queue over a map of values keeps the nodes ordered by their values: it hands
	/// out the least first and follows a lowered value. Its nodes are made by a graph, which checks
	/// its licence and without one lists none of them; the queue keeps its own values.
	/// </summary>
	public class NodeValuePriorityQueueTests
	{
		[Test]
		public void NodesLeaveByRisingValueAfterOneIsLowered()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode();
			var queue = new NodeValuePriorityQueue(MapFactory.CreateHashedNodeMap());
			queue.Add(a, 5);
			queue.Add(b, 3);
			queue.Add(c, 7);
			queue.DecreasePriority(c, 1);

			Assert.That(new[] { queue.RemoveMin(), queue.RemoveMin(), queue.RemoveMin() }, Is.EqualTo(new[] { c, b, a }));
			Assert.That(queue.Empty, Is.True);
		}
	}
}
