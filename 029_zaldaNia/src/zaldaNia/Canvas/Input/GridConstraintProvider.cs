using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Snaps the points of items of type <typeparamref name="T"/> to the points of a grid: the grid's
  /// origin plus whole multiples of its horizontal and vertical spacing.
  /// </summary>
  public class GridConstraintProvider<T> : IGridSnapper<T>
  {
    private readonly GridInfo gridInfo;

    public GridConstraintProvider(GridInfo gridInfo)
    {
      this.gridInfo = gridInfo;
    }

    public double HorizontalGridWidth
    {
      get { return gridInfo.HorizontalSpacing; }
    }

    public double VerticalGridWidth
    {
      get { return gridInfo.VerticalSpacing; }
    }

    public PointD GridOrigin
    {
      get { return gridInfo.Origin; }
    }

    /// <summary>
    /// Moves <paramref name="point"/> to the grid along each axis as its policy says; returns whether it moved.
    /// </summary>
    public bool SnapToGrid(IInputModeContext context, T item, IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy)
    {
      double x = Snap(point.X, GridOrigin.X, HorizontalGridWidth, xSnapPolicy);
      double y = Snap(point.Y, GridOrigin.Y, VerticalGridWidth, ySnapPolicy);
      if (x == point.X && y == point.Y)
      {
        return false;
      }
      point.X = x;
      point.Y = y;
      return true;
    }

    private static double Snap(double value, double origin, double spacing, SnapPolicy policy)
    {
      if (spacing <= 0)
      {
        return value;
      }
      double steps = (value - origin) / spacing;
      switch (policy)
      {
        case SnapPolicy.ToNearest:
          return origin + Math.Round(steps) * spacing;
        case SnapPolicy.ToGreater:
          return origin + Math.Ceiling(steps) * spacing;
        case SnapPolicy.ToSmaller:
          return origin + Math.Floor(steps) * spacing;
        default:
          return value;
      }
    }
  }
}
