/*
 * Adds a LineSegment property to the general ICursor iteration contract.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
  public interface ILineSegmentCursor : ICursor
  {
    LineSegment LineSegment { get; }
  }
}
