using NUnit.Framework;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The edge renderers crop an edge's path where its ports are, through the port's cropper (the default one unless the
  /// port has its own): the path loses the crop length at that end, along its segments.
  /// </summary>
  public class EdgeCropperTests
  {
    [Test]
    public void ThePathLosesTheCropLengthAlongItsSegmentsAtTheSource()
    {
      var path = new GeometryPath();
      path.MoveTo(0, 0);
      path.LineTo(3, 0);
      path.LineTo(3, 4);

      new EdgeCropper { ExtraCropLength = 5 }.CropPath(ref path, true, null);

      PointD start = path.GetPointAt(0);
      PointD end = path.GetPointAt(1);
      Assert.That(start.X, Is.EqualTo(3).Within(1e-9));
      Assert.That(start.Y, Is.EqualTo(2).Within(1e-9));
      Assert.That(end.X, Is.EqualTo(3).Within(1e-9));
      Assert.That(end.Y, Is.EqualTo(4).Within(1e-9));
    }

    [Test]
    public void ACropLongerThanThePathLeavesItWhole()
    {
      var path = new GeometryPath();
      path.MoveTo(0, 0);
      path.LineTo(3, 0);

      new EdgeCropper { ExtraCropLength = 5 }.CropPath(ref path, true, null);

      Assert.That(path.GetPointAt(0).X, Is.EqualTo(0).Within(1e-9));
      Assert.That(path.GetPointAt(1).X, Is.EqualTo(3).Within(1e-9));
    }
  }
}
