using System;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router has a grid, notes in each final cell the grid lines that run through it:
  /// the first x and the first y of a line inside the cell, or NaN where none is.
  /// </summary>
  public class GridObstacleFilter : IPolylineRouter
  {
    internal static readonly object GridLinesKey = "GridObstacleFilter.GRID_LINES";
    private Grid grid;

    /// <summary>
    /// The first grid coordinate at or after <paramref name="min"/> that is not after
    /// <paramref name="max"/>, or NaN.
    /// </summary>
    internal static double FirstLine( double origin, double spacing, double min, double max )
    {
      if (spacing <= 0)
        return double.NaN;
      double line = origin + Math.Ceiling( (min - origin) / spacing ) * spacing;
      return line <= max ? line : double.NaN;
    }

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      this.grid = configuration.Edgerouter.Grid;
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
      if (grid == null)
        return;
      finalizedCell.SetData( GridLinesKey, new double[]
      {
        FirstLine( grid.OriginX, grid.Spacing, finalizedCell.MinX, finalizedCell.MaxX ),
        FirstLine( grid.OriginY, grid.Spacing, finalizedCell.MinY, finalizedCell.MaxY )
      } );
    }

    public virtual void Finish()
    {
      grid = null;
    }
  }
}
