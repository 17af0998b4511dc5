using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The priority queue of nodes that the shortest path, spanning tree and labeling algorithms use.
	/// </summary>
	public class DoubleNodePriorityQueueTests
	{
		[Test]
		public void ANodeCreatedAfterTheQueueIsNotQueued()
		{
			var graph = new Graph();
			var queue = new DoubleNodePriorityQueue(graph);
			Node node = graph.CreateNode();

			Assert.That(queue.Contains(node), Is.False);
		}
	}
}
