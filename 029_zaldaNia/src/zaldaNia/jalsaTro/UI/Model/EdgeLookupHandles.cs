/*
 * Four small adapters over one edge, handed out by the edge's lookup. The first collects each
 * bend's own IHandle. The second moves all bends together by a drag offset. The third finds bends
 * near a point or inside a box. The fourth hit-tests the straight polyline that runs from the
 * source port through the bends to the target port. The moving adapter keeps state: InitializeDrag
 * must run before HandleMove, CancelDrag or DragFinished, because every move is measured against
 * the bend locations saved at that call.
 */
using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
  // The handles and tests that an edge's lookup (EdgeModel) hands out.

  /// <summary>The handles of an edge: the handle of each of its bends.</summary>
  internal sealed class EdgeHighlightHandles : IHandleSource
  {
    private readonly IEdge edge;

    internal EdgeHighlightHandles(IEdge edge) { this.edge = edge; }

    public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
    {
      var handles = new List<IHandle>();
      foreach (var bend in edge.Bends)
      {
        // Bends without an IHandle in their lookup are skipped, so the list can be shorter than
        // the bend count, and it is empty for an edge with no bends.
        var handle = bend.Lookup(typeof(IHandle)) as IHandle;
        if (handle != null) handles.Add(handle);
      }
      return handles;
    }
  }

  /// <summary>Moves an edge as a whole: all its bends by the distance dragged, through the context's graph.</summary>
  internal sealed class EdgeHandles : IPositionHandle
  {
    private readonly IEdge edge;
    /// <summary>
    /// Bend locations saved at InitializeDrag. Moves add the offset to these, not to the current
    /// locations, so repeated HandleMove calls do not pile up. The array stays empty until the
    /// first InitializeDrag, and until then nothing moves.
    /// </summary>
    private PointD[] originalBends = new PointD[0];

    internal EdgeHandles(IEdge edge) { this.edge = edge; }

    public IPoint Location
    {
      // An edge with no bends reports its source port as its location.
      get { return edge.Bends.Count > 0 ? edge.Bends[0].Location : edge.SourcePort.Location; }
    }

    public void InitializeDrag(IInputModeContext inputModeContext)
    {
      originalBends = new PointD[edge.Bends.Count];
      for (int i = 0; i < originalBends.Length; i++) originalBends[i] = new PointD(edge.Bends[i].Location);
    }

    public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      // For example, a drag from (10, 10) to (15, 20) puts each bend 5 right and 10 down from its
      // saved spot.
      return MoveBends(inputModeContext, newLocation.X - originalLocation.X, newLocation.Y - originalLocation.Y);
    }

    public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
    {
      // An offset of zero puts every bend back at its saved location.
      MoveBends(inputModeContext, 0, 0);
    }

    public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      MoveBends(inputModeContext, newLocation.X - originalLocation.X, newLocation.Y - originalLocation.Y);
    }

    public void SetPosition(PointD location)
    {
      var current = Location;
      double dx = location.X - current.X, dy = location.Y - current.Y;
      // The snapshot is taken here with no context, and bends are set through their IMutablePoint
      // lookup rather than the graph. For example, with the first bend at (0, 0) and a target of
      // (5, 5), every bend moves by (5, 5).
      InitializeDrag(null);
      for (int i = 0; i < originalBends.Length; i++)
      {
        var point = edge.Bends[i].Lookup(typeof(IMutablePoint)) as IMutablePoint;
        if (point != null)
        {
          point.X = originalBends[i].X + dx;
          point.Y = originalBends[i].Y + dy;
        }
      }
    }

    private bool MoveBends(IInputModeContext inputModeContext, double dx, double dy)
    {
      IGraph graph = inputModeContext.GetGraph();
      // Returns false and moves nothing when the context has no graph or the graph no longer holds
      // this edge.
      if (graph == null || !graph.Contains(edge)) return false;
      // Both counts bound the loop, so a bend removed after the snapshot cannot cause an
      // out-of-range access.
      for (int i = 0; i < originalBends.Length && i < edge.Bends.Count; i++)
      {
        graph.MoveBend(edge.Bends[i], new PointD(originalBends[i].X + dx, originalBends[i].Y + dy));
      }
      return true;
    }
  }

  /// <summary>Finds an edge's bends at a point, within the hit test radius, or in a box.</summary>
  internal sealed class EdgeEditorHandle : Input.IBendFinder
  {
    private readonly IEdge edge;

    internal EdgeEditorHandle(IEdge edge) { this.edge = edge; }

    public IBend GetBendAt(PointD location, ICanvasContext ctx)
    {
      foreach (var bend in edge.Bends)
      {
        // Returns the first bend in order within the radius, which is not always the nearest one;
        // a bend at exactly the radius counts as a hit.
        if (new PointD(bend.Location).DistanceTo(location) <= ctx.HitTestRadius) return bend;
      }
      return null;
    }

    public IEnumerable<IBend> GetBendsInBox(RectD box, ICanvasContext ctx)
    {
      var bends = new List<IBend>();
      foreach (var bend in edge.Bends)
      {
        // The box test uses no hit test radius, so a bend must lie inside the box itself.
        if (box.Contains(new PointD(bend.Location))) bends.Add(bend);
      }
      return bends;
    }
  }

  /// <summary>Hits an edge without a style along its straight path from port to port through its bends.</summary>
  internal sealed class EdgeSnapHandles : IHitTestable
  {
    private readonly IEdge edge;

    internal EdgeSnapHandles(IEdge edge) { this.edge = edge; }

    public bool IsHit(PointD p, ICanvasContext ctx)
    {
      // With no bends, the loop is skipped and only the direct source-to-target segment is tested.
      var previous = new PointD(edge.SourcePort.Location);
      foreach (var bend in edge.Bends)
      {
        var next = new PointD(bend.Location);
        if (p.GetDistanceToSegment(previous, next) <= ctx.HitTestRadius) return true;
        previous = next;
      }
      return p.GetDistanceToSegment(previous, new PointD(edge.TargetPort.Location)) <= ctx.HitTestRadius;
    }
  }
}
