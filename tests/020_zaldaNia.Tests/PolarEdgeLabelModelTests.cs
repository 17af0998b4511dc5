using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The polar edge label model keeps a label at its distance from the edge's source point and at
	/// its angle to the edge's first segment, so the label turns with the edge.
	/// </summary>
	public class PolarEdgeLabelModelTests
	{
		[Test]
		public void ALabelTurnsWithTheFirstSegmentAroundTheSource()
		{
			var model = new PolarEdgeLabelModel();
			var edge = new EdgeLayoutData();
			var source = new NodeLayout(0, 0, 20, 20);
			var label = new OrientedRectangle(0, 0, 30, 10);
			label.SetCenter(40, 40);

			object parameter = model.CreateParameter(label, edge, source, new NodeLayout(100, 0, 20, 20));
			OrientedRectangle turned = model.CalculateLabelBox(new Dimension2D(30, 10), edge, source, new NodeLayout(0, 100, 20, 20), parameter);

			Assert.That(turned.BoundingBox.X + 15, Is.EqualTo(-20).Within(1e-9));
			Assert.That(turned.BoundingBox.Y + 5, Is.EqualTo(40).Within(1e-9));
		}
	}
}
