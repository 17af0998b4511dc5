using NUnit.Framework;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Tests
{
  /// <summary>
  /// An edge's path is hit by a marquee box and kept visible in a clip where one of its lines crosses the box, whichever
  /// way the line runs.
  /// </summary>
  public class GeometryPathTests
  {
    [Test]
    public void ALineRunningUpAndLeftThroughTheBoxHitsIt()
    {
      var path = new GeometryPath();
      path.MoveTo(10, 10);
      path.LineTo(0, 0);
      var box = new RectD(2, 2, 3, 3);

      Assert.That(path.IntersectsRect(box, 0.1), Is.True);
      Assert.That(path.IntersectsStrokeRect(box, 1), Is.True);
      Assert.That(path.IntersectsRect(new RectD(20, 2, 3, 3), 0.1), Is.False);
    }
  }
}
