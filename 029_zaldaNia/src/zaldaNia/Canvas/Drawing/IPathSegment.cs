namespace zaldaNia.Canvas.Drawing
{
  /// <summary>A segment of a path as written in markup: it appends itself to the path being built.</summary>
  public interface IPathSegment
  {
    void AppendTo(IPathBuilder path);
  }
}
