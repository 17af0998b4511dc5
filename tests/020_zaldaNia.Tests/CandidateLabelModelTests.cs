using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The candidate node label model offers the positions of its mask around a node; a label's box
	/// is taken back to the candidate nearest it, whose box then lies at that side of the node.
	/// </summary>
	public class CandidateLabelModelTests
	{
		[Test]
		public void ALabelNearASideOfTheNodeGoesToThatSidesCandidate()
		{
			var model = new CandidateLabelModel(CompassSides.SandwichMask | CompassSides.East | CompassSides.West);
			var node = new NodeLayout(100, 100, 60, 40);
			var label = new OrientedRectangle(0, 0, 20, 10);
			label.SetCenter(177, 123);

			object parameter = model.CreateParameter(label, node);
			RectangleD box = model.CalculateLabelBox(new Dimension2D(20, 10), node, parameter).BoundingBox;

			Assert.That(new[] { box.X, box.Y }, Is.EqualTo(new[] { 164.0, 115.0 }));
		}
	}
}
