using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.Tests
{
  /// <summary>
  /// Orthogonal edge editing asks the bend handler for each segment's orientation; a segment without length takes it
  /// from the closest segment with length, which may be the first one.
  /// </summary>
  public class OrthogonalEdgeBendHandlerTests
  {
    [Test]
    public void ASegmentWithoutLengthTurnsAgainstTheFirstSegment()
    {
      // Source (0,0), a bend at (100,0), the target a hair beside the bend: segment 1 has no length.
      var edge = new EdgeLabelModelTests.Edge(new PointD(0, 0), new PointD(100.005, 0), new PointD(100, 0));

      SegmentOrientation orientation = new OrthogonalEdgeBendHandler().GetSegmentOrientation(null, edge, 1);

      Assert.That(orientation, Is.EqualTo(SegmentOrientation.Vertical));
    }
  }
}
