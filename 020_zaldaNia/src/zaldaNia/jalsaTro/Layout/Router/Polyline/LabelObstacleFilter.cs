using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router considers the labels of one kind, notes in each final cell the owners whose
  /// labels overlap it, one entry per label. The labels' boxes are gathered once a run, when the
  /// partition configures its filters; <see cref="NodeLabelObstacleFilter"/> and
  /// <see cref="EdgeLabelObstacleFilter"/> name the labels.
  /// </summary>
  public abstract class LabelObstacleFilter : IPolylineRouter
  {
    private readonly object labelsKey;
    private List<RectangleD> boxes;
    private List<object> owners;

    protected LabelObstacleFilter( object labelsKey )
    {
      this.labelsKey = labelsKey;
    }

    /// <summary>
    /// Whether the router considers these labels.
    /// </summary>
    protected abstract bool Considers( EdgeRouter router );

    /// <summary>
    /// Adds, through <see cref="AddLabel"/>, each of these labels of the graph with its owner.
    /// </summary>
    protected abstract void GatherLabels( LayoutGraph graph );

    protected void AddLabel( RectangleD box, object owner )
    {
      if (box == null)
        return;
      boxes.Add( box );
      owners.Add( owner );
    }

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      boxes = null;
      owners = null;
      if (!Considers( configuration.Edgerouter ))
        return;
      boxes = new List<RectangleD>();
      owners = new List<object>();
      GatherLabels( configuration.Graph );
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
      if (boxes == null)
        return;
      IList cellOwners = new ObjectList();
      for (int i = 0; i < boxes.Count; i++)
      {
        if (IsOverlapping( boxes[i], finalizedCell ))
          cellOwners.Add( owners[i] );
      }
      if (!cellOwners.Empty)
        finalizedCell.SetData( labelsKey, cellOwners );
    }

    /// <summary>
    /// Whether the label's box and the cell share more than a border.
    /// </summary>
    internal static bool IsOverlapping( RectangleD box, PartitionCell cell )
    {
      return box.X < cell.MaxX && box.X + box.Width > cell.MinX
             && box.Y < cell.MaxY && box.Y + box.Height > cell.MinY;
    }

    public virtual void Finish()
    {
      boxes = null;
      owners = null;
    }
  }
}
