using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The geometry that the layouters and routers place labels and route edges with: an oriented rectangle is
	/// a rectangle turned by its up vector.
	/// </summary>
	public class GeometryTests
	{
		[Test]
		public void ARectangleWhollyInsideATurnedOrientedRectangleIntersectsIt()
		{
			var turned = new OrientedRectangle(0, 0, 100, 100, 1, 0);

			Assert.That(OrientedRectangle.IntersectsRectangle(turned, new RectangleD(40, 40, 10, 10), 0), Is.True);
			Assert.That(OrientedRectangle.IntersectsRectangle(turned, new RectangleD(140, 40, 10, 10), 0), Is.False);
		}

		[Test]
		public void RectanglesCompareByXBeforeYInEitherOrder()
		{
			var right = new RectangleD(10, 0, 1, 1);
			var below = new RectangleD(0, 10, 1, 1);

			Assert.That(right.CompareTo(below), Is.EqualTo(1));
			Assert.That(below.CompareTo(right), Is.EqualTo(-1));
		}
	}
}
