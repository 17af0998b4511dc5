/*
 * Builds small layout inputs by hand and checks two static helpers from LayoutHelper. One test
 * checks bend removal on an edge path stored in a DefaultLayoutGraph, and the other checks the
 * grid size computed for a set of rectangles.
 */
using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The static layout helpers that the layouters call on a finished route.
	/// </summary>
	public class LayoutHelperTests
	{
		[Test]
		public void RemovingDuplicateBendsDropsALastBendOnTheTargetPoint()
		{
			var graph = new DefaultLayoutGraph();
			Node a = graph.CreateNode(), b = graph.CreateNode();
			Edge e = graph.CreateEdge(a, b);
			graph.SetSize(a, 20, 10);
			graph.SetCenter(a, 50, 30);
			graph.SetSize(b, 20, 10);
			graph.SetCenter(b, 50, 130);
			// The path leaves a's center (50,30), detours through x=80 and ends twice on b's
			// center (50,130). Only the repeated final point is expected to go, leaving four
			// points.
			graph.SetPath(e, new PointPath(new[] { new Point2D(50, 30), new Point2D(80, 30), new Point2D(80, 130), new Point2D(50, 130), new Point2D(50, 130) }));

			LayoutHelper.RemoveDuplicateBends(graph, e);

			Assert.That(graph.GetPath(e).ToArray(),
				Is.EqualTo(new[] { new Point2D(50, 30), new Point2D(80, 30), new Point2D(80, 130), new Point2D(50, 130) }));
		}

		[Test]
		public void AGridOfOneRectangleWiderThanTheSquareAtRatioOneHasOneRowAndOneColumn()
		{
			var rects = new RectangleBase[] { new RectangleBase.Double(0, 0, 40, 10) };

			// A single 40 by 10 rectangle at ratio 1 is expected to fill one cell, so the grid is
			// 1 by 1.
			Assert.That(LayoutHelper.ComputeGridSize(rects, null, 1), Is.EqualTo(new Dimension2D(1, 1)));
		}
	}
}
