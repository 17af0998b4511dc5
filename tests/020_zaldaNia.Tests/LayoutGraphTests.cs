using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The layout graph that the layouters read and write: an edge's path is kept as bends plus end points
	/// relative to the centers of its end nodes, so the path follows a node that is moved.
	/// </summary>
	public class LayoutGraphTests
	{
		[Test]
		public void AnEdgePathKeepsItsEndPointsRelativeToTheNodesItJoins()
		{
			var graph = new DefaultLayoutGraph();
			Node a = graph.CreateNode(), b = graph.CreateNode();
			Edge e = graph.CreateEdge(a, b);
			graph.SetSize(a, 20, 10);
			graph.SetCenter(a, 50, 30);
			graph.SetSize(b, 20, 10);
			graph.SetCenter(b, 50, 130);

			graph.SetPath(e, new PointPath(new[] { new Point2D(55, 35), new Point2D(55, 80), new Point2D(45, 125) }));
			graph.MoveNode(b, 100, 0);

			Assert.That(graph.GetPath(e).ToArray(),
				Is.EqualTo(new[] { new Point2D(55, 35), new Point2D(55, 80), new Point2D(145, 125) }));
			Assert.That(graph.GetSourcePoint(e), Is.EqualTo(new Point2D(5, 5)));
		}

		[Test]
		public void MovingAnEdgeOfAnUnlicensedGraphToTheEndListsNoEdge()
		{
			var graph = new DefaultLayoutGraph();
			Edge e = graph.CreateEdge(graph.CreateNode(), graph.CreateNode());

			graph.MoveToLast(e);

			Assert.That(graph.CreateEdgeCursor().Ok, Is.False);
		}
	}
}
