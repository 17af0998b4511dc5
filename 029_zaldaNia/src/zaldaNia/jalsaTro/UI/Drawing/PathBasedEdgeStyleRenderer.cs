/*
 * Paints a graph edge whose style yields a single geometry path, and uses the same data for hit
 * testing and bounds. Configure asks the subclass for the path, crops it at the port owners,
 * optionally rounds its corners, and stores the result together with pen, bridge settings and both
 * arrows in a PaintData snapshot. That snapshot builds a CanvasLayer whose children sit in fixed
 * slots: the stroked path at index 0, the target arrow at 1 and the source arrow at 2, with empty
 * placeholders filling the gaps. UpdateVisual finds the snapshot attached to the old layer and
 * patches that layer in place. The isHitConfigured flag is cleared when the renderer is bound to
 * an edge, so that IsHit and GetGapPath configure lazily.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Windows;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An abstract superclass for EdgeStyleRenderers that create only one <see cref="GeometryPath"/>.
  /// </summary>
  /// <typeparam name="TStyle">the concrete <see cref="IEdgeStyle"/> type accepted by this renderer.</typeparam>
  [global::System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  public abstract class PathBasedEdgeStyleRenderer<TStyle> : AbstractEdgeStyleRenderer<TStyle>, IGapPathProvider
    where TStyle : class, IEdgeStyle
  {
    /// <summary>
    /// Gap in pixels between the node layout and the corner of a self loop that has no bends; read
    /// by CreateSelfLoopPath through SelfLoopDistance.
    /// </summary>
    private double selfLoopDistance = 20;
    /// <summary>
    /// True once Configure has run for the current item and style. GetHitTestable and the
    /// IGapPathProvider lookup clear it, so IsHit and GetGapPath configure again before they use
    /// paintData.
    /// </summary>
    private bool isHitConfigured;

    //the path-data for painting the edge
    private PaintData paintData;

    // the path to paint; can be used by sub-class' painters to obtain a path when asked
    protected GeometryPath path;

    #region arrows

    /// <summary>
    /// Returns the target port's <see cref="IArrowStyle"/>.
    /// </summary>
    /// <remarks>
    /// Note that the returned instance may be cached by this renderer. It may only be
    /// used locally. If it is needed later, clone it.
    /// </remarks>
    protected abstract IArrowStyle GetTargetArrow();

    /// <summary>
    /// Returns the source port's <see cref="IArrowStyle"/>.
    /// </summary>
    /// <remarks>
    /// Note that the returned instance may be cached by this renderer. It may only be
    /// used locally. If it is needed later, clone it.
    /// </remarks>
    protected abstract IArrowStyle GetSourceArrow();

    /// <summary>
    /// Delegates to EdgePathFactory using the cropped path field last set by Configure, so
    /// Configure must run before arrow anchors are requested.
    /// </summary>
    protected override bool GetSourceArrowAnchor(IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection)
    {
      return EdgePathFactory.FindPointAtOffset(path, arrow, out anchorPoint, out arrowDirection);
    }

    /// <summary>
    /// Same as the source anchor, but it uses the factory's skipping variant on the same stored
    /// path.
    /// </summary>
    protected override bool GetTargetArrowAnchor(IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection)
    {
      return EdgePathFactory.FindPointAtOffsetSkipping(path, arrow, out anchorPoint, out arrowDirection);
    }

    #endregion

    #region path configuration

    /// <summary>
    /// Creates the <see cref="GeometryPath"/> to paint.
    /// </summary>
    /// <returns>the created <see cref="GeometryPath"/></returns>
    protected abstract GeometryPath CreatePath();

    /// <summary>
    /// Crops the given <see cref="GeometryPath"/> so that it's tip matches the boundary
    /// of the edge's source and / or target port owner.
    /// If used in a subclasses createPath(), that subclass must handle self-loops
    /// (source == target) appropriately.
    /// </summary>
    /// <param name="pathToCrop">the path to crop</param>
    protected virtual void CropPath(ref GeometryPath pathToCrop)
    {
      IArrowStyle arrow;

      // Cropping is optional at each end: only a port whose lookup returns an IEdgePathCropper
      // changes the path. The cropper receives that end's arrow, and the bool flags the source
      // (true) or the target (false).
      IEdgePathCropper start = (IEdgePathCropper)item.SourcePort.Lookup(typeof(IEdgePathCropper));
      if (start != null)
      {
        arrow = GetSourceArrow();
        // Passed by ref, so the cropper may replace the instance; the target crop below then works
        // on whatever the source crop produced.
        start.CropEdgePath(item, true, arrow, ref pathToCrop);
      }
      IEdgePathCropper end = (IEdgePathCropper)item.TargetPort.Lookup(typeof(IEdgePathCropper));
      if (end != null)
      {
        arrow = GetTargetArrow();
        end.CropEdgePath(item, false, arrow, ref pathToCrop);
      }
    }

    protected abstract Pen GetPen();

    /// <summary>
    /// Steps run in a fixed order: create, stop if invisible, crop, stop if invisible, smooth,
    /// package. In both early exits paintData becomes null, so nothing is painted, hit or bounded,
    /// but this.path still receives the path so GetPath and the arrow anchors see it.
    /// </summary>
    protected override void Configure()
    {
      isHitConfigured = true;

      GeometryPath path = CreatePath();
      if (!path.IsVisible())
      {
        // Nothing to paint
        paintData = null;
        this.path = path;
        return;
      }

      // Cropping can shorten the path, so visibility is checked a second time.
      CropPath(ref path);
      if (!path.IsVisible())
      {
        // Nothing to paint
        paintData = null;
        this.path = path;
        return;
      }

      // Only the painted copy is smoothed; this.path keeps the unsmoothed cropped geometry that
      // GetPath and the arrow anchors use.
      GeometryPath smoothPaintPath = SmoothPath(path);
      bool addBridges = AddBridges;
      // The bridge callback is fetched only when AddBridges is true. The pen and both arrows are
      // captured here, so later visual updates compare against these values.
      paintData = new PaintData(smoothPaintPath, GetPen(), addBridges, addBridges ? GetAddBridgesCallback() : null, GetSourceArrow(), GetTargetArrow());
      this.path = path;
    }

    /// <summary>
    /// Obtains the callback implementation specific to this type of bridge-able edge.
    /// This implementation will always return null. Subclasses that support bridges
    /// should override this method to return an instance.
    /// </summary>
    protected virtual IPathGapStrategy GetAddBridgesCallback()
    {
      // Because AddBridges defaults to true, PaintData hands this null callback to
      // BridgeDrawer.AddBridges unless a subclass overrides one of the two members.
      return null;
    }

    /// <summary>Gets whether bridges must be created to handle edge crossings.</summary>
    protected virtual bool AddBridges
    {
      get { return true; }
    }

    #endregion

    ///<inheritdoc/>
    public override object Lookup(Type type)
    {
      if (type == typeof(IGapPathProvider))
      {
        // Asking for the gap provider marks the configuration stale, so the next GetGapPath call
        // runs Configure for the current item.
        isHitConfigured = false;
        return this;
      }
      return base.Lookup(type);
    }

    /// <summary>
    /// Lazily creates the <see cref="GeometryPath"/> to paint.
    /// </summary>
    /// <param name="ctx">the drawing context to specify clipping and drawing preferences.</param>
    /// <returns>the created <see cref="GeometryPath"/>.</returns>
    public virtual GeometryPath GetGapPath(IPaintContext ctx)
    {
      // An edge outside ctx.Clip returns null without being configured.
      if (!IsVisible(ctx.Clip, ctx))
      {
        return null;
      }
      if (!isHitConfigured)
      {
        Configure();
      }
      // The result comes from a new CreatePath call; Configure above only refreshes the renderer's
      // own state.
      return CreatePath();
    }

    ///<inheritdoc/>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      // When Configure found nothing visible, no visual is produced.
      if (paintData != null)
      {
        return paintData.CreateVisual(ctx, this);
      }
      return null;
    }

    /// <inheritdoc/>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      if (paintData != null)
      {
        return paintData.UpdateVisual(ctx, oldVisual, this);
      }
      return null;
    }

    /// <summary>
    /// Snapshot of one configuration. It is attached to the CanvasLayer it builds through SetData,
    /// so a later UpdateVisual can compare the stored values with a newer snapshot and patch that
    /// layer.
    /// </summary>
    private class PaintData : IBoundsProvider, IHitTestable, IBoxHitTester, IVisibilityTest
    {
      private GeometryPath path;
      private Pen pen;
      private readonly bool addBridges;
      private readonly IPathGapStrategy callback;
      /// <summary>
      /// Style hash reported by the BridgeDrawer when the painted path was last built. If it
      /// differs, the bridges may differ, so Update rebuilds the geometry even when the path is
      /// equal.
      /// </summary>
      private long obstacleHash;
      private IArrowStyle sourceArrow;
      private IArrowStyle targetArrow;

      public PaintData(GeometryPath path, Pen pen, bool addBridges, IPathGapStrategy callback, IArrowStyle sourceArrow, IArrowStyle targetArrow)
      {
        this.path = path;
        this.pen = pen;
        this.addBridges = addBridges;
        this.callback = callback;
        this.sourceArrow = sourceArrow;
        this.targetArrow = targetArrow;
      }

      /// <summary>
      /// Rebuilds the layer from scratch. The child index carries the meaning of each visual: 0 is
      /// the stroke, 1 the target arrow, 2 the source arrow.
      /// </summary>
      private void Create(IPaintContext ctx, PathBasedEdgeStyleRenderer<TStyle> renderer, CanvasLayer cc)
      {
        var tmpPath = CreatePath(ctx);
        cc.Children.Clear();

        // Without a pen or a bridged path no stroke is added, and slot 0 stays free for the
        // placeholder below.
        if (pen != null && tmpPath != null)
        {
          cc.Children.Add(tmpPath.CreatePath(null, pen, null, ClosedFigureFillMode.Never));
        }
        if (targetArrow != DefaultArrow.None)
        {
          PointD anchorPoint, arrowDirection;
          if (renderer.GetTargetArrowAnchor(targetArrow, out anchorPoint, out arrowDirection))
          {
            IVisualCreator vpt = targetArrow.GetVisualCreator(renderer.item, false, anchorPoint, arrowDirection);
            Visual arrowVisual = vpt.CreateVisual(ctx);
            if (arrowVisual != null)
            {
              // The placeholder keeps the target arrow at index 1 even when no stroke was added;
              // Update depends on this.
              if (cc.Children.Count == 0)
              {
                cc.Children.Add(new EmptyVisual());
              }
              cc.Children.Add(arrowVisual);
            }
          }
        }
        if (sourceArrow != DefaultArrow.None)
        {
          PointD anchorPoint, arrowDirection;
          if (renderer.GetSourceArrowAnchor(sourceArrow, out anchorPoint, out arrowDirection))
          {
            IVisualCreator vpt = sourceArrow.GetVisualCreator(renderer.item, true, anchorPoint, arrowDirection);
            Visual arrowVisual = vpt.CreateVisual(ctx);
            if (arrowVisual != null)
            {
              // Pads up to two children so the source arrow lands at index 2. For example, with no
              // pen and no target arrow, two placeholders are added first.
              while (cc.Children.Count < 2)
              {
                cc.Children.Add(new EmptyVisual());
              }
              cc.Children.Add(arrowVisual);
            }
          }
        }
        // Attaches this snapshot to the layer so UpdateVisual can retrieve it later.
        WindowsExtensions.SetData<PaintData>(cc, this);
      }

      /// <summary>
      /// Runs on the snapshot that was stored on the layer; the parameters carry the new values.
      /// The changed flag records a geometry rebuild. Without one, and with both arrows equal, the
      /// arrow children are left as they are.
      /// </summary>
      private void Update(IPaintContext ctx, PathBasedEdgeStyleRenderer<TStyle> renderer, CanvasLayer cc, Pen newPen, long newHash, GeometryPath newPath, IArrowStyle newSourceArrow, IArrowStyle newTargetArrow)
      {
        bool changed = false;

        // determine the new path
        Path newPaintPath = null;
        if (cc.Children.Count > 0)
        {
          // Slot 0 may hold a placeholder, in which case newPaintPath stays null and the fallback
          // branch runs.
          newPaintPath = cc.Children[0] as Path;
        }

        if (newPath != null && newPen != null && newPaintPath != null)
        {
          // The existing Path child is reconfigured only when the bridge hash or the geometry
          // differs, using IEquatable<GeometryPath>. Otherwise only the pen is reapplied, and
          // changed stays false because the arrows do not depend on the pen.
          if (obstacleHash != newHash || !((IEquatable<GeometryPath>)newPath).Equals(path))
          {
            obstacleHash = newHash;
            pen = newPen;
            path = newPath;
            // CreatePath also overwrites obstacleHash with the value it computes itself.
            var tmpPath = CreatePath(ctx);
            tmpPath.ConfigurePath(newPaintPath, null, pen, null, ClosedFigureFillMode.Never);
            changed = true;
          }
          else
          {
            WindowsExtensions.ApplyPen(newPaintPath, pen = newPen);
          }
        }
        else
        {
          // Fallback for when the new path, the new pen or an existing Path child is missing: all
          // state is replaced and changed is forced to true.
          obstacleHash = newHash;
          pen = newPen;
          path = newPath;
          if (pen == null)
          {
            if (newPaintPath != null)
            {
              // The pen was removed, so the stroke is swapped for a placeholder rather than
              // removed, which keeps the arrow indices stable.
              cc.Children[0] = new EmptyVisual();
            }
          }
          else
          {
            var tmpPath = CreatePath(ctx);
            if (tmpPath != null)
            {
              if (newPaintPath != null)
              {
                tmpPath.ConfigurePath(newPaintPath, null, pen, null, ClosedFigureFillMode.Never);
              }
              else if (cc.Children.Count > 0)
              {
                // Slot 0 holds a placeholder and is replaced by a new stroked Path.
                cc.Children[0] = tmpPath.CreatePath(null, pen, null, ClosedFigureFillMode.Never);
              }
              else
              {
                // The layer is empty, so the stroke is appended as child 0.
                cc.Children.Add(tmpPath.CreatePath(null, pen, null, ClosedFigureFillMode.Never));
              }
            }
          }
          changed = true;
        }

        // Arrow anchors follow the path geometry, so the arrows are only skipped when the geometry
        // is unchanged and both arrows are equal.
        if (!changed && sourceArrow.Equals(newSourceArrow) && targetArrow.Equals(newTargetArrow))
        {
          return;
        }

        PointD anchorPoint, arrowDirection;

        var oldVisual = cc.Children.Count > 1 ? cc.Children[1] : null;
        if (newTargetArrow != DefaultArrow.None && renderer.GetTargetArrowAnchor(newTargetArrow, out anchorPoint, out arrowDirection))
        {
          IVisualCreator tmpBp = newTargetArrow.GetVisualCreator(renderer.item, false, anchorPoint, arrowDirection);
          // The old child is updated in place only if it is a real visual and the arrow is the
          // same instance (reference ==); otherwise a new visual is created.
          if (oldVisual != null && !(oldVisual is EmptyVisual) && targetArrow == newTargetArrow)
          {
            cc.Children[1] = tmpBp.UpdateVisual(ctx, oldVisual);
          }
          else
          {
            targetArrow = newTargetArrow;
            Visual newVisual = tmpBp.CreateVisual(ctx);
            if (newVisual != null)
            {
              if (cc.Children.Count > 1)
              {
                cc.Children[1] = newVisual;
              }
              else
              {
                // Same padding rule as Create: a placeholder at index 0 keeps the new target arrow
                // at index 1.
                if (cc.Children.Count == 0)
                {
                  cc.Children.Add(new EmptyVisual());
                }
                cc.Children.Add(newVisual);
              }
            }
          }
        }
        else
        {
          targetArrow = newTargetArrow;
          // The arrow is gone or has no anchor, so slot 1 becomes a placeholder instead of being
          // removed, which keeps the source arrow at index 2.
          if (cc.Children.Count > 1 && !(oldVisual is EmptyVisual))
          {
            cc.Children[1] = new EmptyVisual();
          }
        }

        var lastVisual = cc.Children.Count > 2 ? cc.Children[2] : null;
        if (newSourceArrow != DefaultArrow.None)
        {
          if (renderer.GetSourceArrowAnchor(newSourceArrow, out anchorPoint, out arrowDirection))
          {
            IVisualCreator srcVpt = newSourceArrow.GetVisualCreator(renderer.item, true, anchorPoint, arrowDirection);
            if (lastVisual != null && !(lastVisual is EmptyVisual) && sourceArrow == newSourceArrow)
            {
              cc.Children[2] = srcVpt.UpdateVisual(ctx, lastVisual);
            }
            else
            {
              sourceArrow = newSourceArrow;
              Visual newVisual = srcVpt.CreateVisual(ctx);
              if (newVisual != null)
              {
                if (cc.Children.Count > 2)
                {
                  cc.Children[2] = newVisual;
                }
                else
                {
                  while (cc.Children.Count < 2)
                  {
                    cc.Children.Add(new EmptyVisual());
                  }
                  cc.Children.Add(newVisual);
                }
              }
            }
          }
          else
          {
            sourceArrow = newSourceArrow;
            // With no anchor for the source arrow, every child from index 2 on is removed; slot 2
            // is the last one used.
            while (cc.Children.Count > 2)
            {
              cc.Children.RemoveAt(2);
            }
          }
        }
        else
        {
          sourceArrow = newSourceArrow;
          if (cc.Children.Count > 2 && !(lastVisual is EmptyVisual))
          {
            // The source arrow was set to None, so slot 2 is replaced with a placeholder.
            cc.Children[2] = new EmptyVisual();
          }
        }

        WindowsExtensions.SetData<PaintData>(cc, this);
      }

      /// <summary>
      /// Returns the stored path, or a copy with bridges inserted when bridges are on and the
      /// context offers a BridgeDrawer. obstacleHash is first set to a fixed value and then
      /// replaced by the drawer's style hash when a drawer is found. A null context never gets
      /// bridges.
      /// </summary>
      private GeometryPath CreatePath(IPaintContext canvasCtx)
      {
        GeometryPath result = path;
        obstacleHash = 42;
        if (addBridges)
        {
          var lookup = canvasCtx != null ? canvasCtx.Lookup(typeof(BridgeDrawer)) as BridgeDrawer : null;
          if (lookup != null)
          {
            BridgeDrawer manager = lookup;
            obstacleHash = manager.GetStyleHash(canvasCtx);
            result = manager.AddBridges(canvasCtx, result, callback);
          }
        }
        return result;
      }

      public Visual CreateVisual(IPaintContext ctx, PathBasedEdgeStyleRenderer<TStyle> renderer)
      {
        CanvasLayer cc = new CanvasLayer();
        Create(ctx, renderer, cc);
        return cc;
      }

      public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual, PathBasedEdgeStyleRenderer<TStyle> renderer)
      {
        CanvasLayer cc = oldVisual as CanvasLayer;
        if (cc != null)
        {
          // An old layer without a snapshot cannot be patched, so a new layer is built.
          PaintData rbpPaint = WindowsExtensions.GetData<PaintData>(oldVisual);
          if (rbpPaint == null)
          {
            return CreateVisual(ctx, renderer);
          }
          // Keeps the old hash when no drawer is available, so the hash comparison alone then does
          // not force a rebuild.
          long newHash = rbpPaint.obstacleHash;
          if (ctx != null)
          {
            var manager = ctx.Lookup(typeof(BridgeDrawer)) as BridgeDrawer;
            if (manager != null)
            {
              newHash = manager.GetStyleHash(ctx);
            }
          }
          // The stored snapshot is updated with this newer snapshot's values and stays attached,
          // and the old visual is returned.
          rbpPaint.Update(ctx, renderer, cc, pen, newHash, path, sourceArrow, targetArrow);
          return oldVisual;
        }
        return CreateVisual(ctx, renderer);
      }

      public bool IsHit(PointD p, ICanvasContext ctx)
      {
        // Tolerance is half the pen thickness plus the hit radius. With thickness 2 and radius 3,
        // any point within 4 of the path outline counts.
        return pen != null && path.OutlineContains(p, pen.Thickness * 0.5 + ctx.HitTestRadius);
      }

      public bool IsInBox(RectD b, ICanvasContext ctx)
      {
        // The box test uses the full pen thickness, not half of it.
        return pen != null && path.IntersectsRect(b, ctx.HitTestRadius + pen.Thickness);
      }

      public RectD GetBounds(ICanvasContext ctx)
      {
        if (pen != null)
        {
          var thickness = pen.Thickness;
          // The path bounds grow by the full pen thickness.
          return path.GetBounds().Inflate(thickness);
        }
        return RectD.Empty;
      }

      public bool IsVisible(RectD clip, ICanvasContext ctx)
      {
        // Visibility uses the pen thickness but not the hit radius.
        return pen != null && path.IntersectsStrokeRect(clip, pen.Thickness);
      }

      /// <summary>
      /// Placeholder for unused child slots. Both hit test overloads return null, so it never
      /// reports a hit.
      /// </summary>
      private sealed class EmptyVisual : Visual
      {
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters) { return null; }
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters) { return null; }
      }
    }

    /// <summary>
    /// The distance in pixels from the node's boundary to the bends of the self loop.
    /// </summary>
    public double SelfLoopDistance
    {
      get { return selfLoopDistance; }
      set { selfLoopDistance = value; }
    }

    ///<inheritdoc/>
    public override GeometryPath GetPath()
    {
      return path;
    }

    /// <summary>
    /// Finds the loop's far corner. The first bend is used if there is one. Otherwise the corner is
    /// placed SelfLoopDistance outside the source node's layout, on the side where the port
    /// midpoint lies. Without a node owner, x is offset from the source and y from the target.
    /// </summary>
    protected virtual GeometryPath CreateSelfLoopPath(bool roundSelfLoop)
    {
      var sp = item.SourcePort.Location;
      double sx = sp.X, sy = sp.Y;

      var tp = item.TargetPort.Location;
      double tx = tp.X, ty = tp.Y;

      double oppositeX, oppositeY;
      if (item.Bends.Count > 0)
      {
        var bend = item.Bends[0];
        oppositeX = bend.Location.X;
        oppositeY = bend.Location.Y;
      }
      else
      {
        var node = item.SourcePort.Owner as INode;
        double distance = SelfLoopDistance;
        if (node != null)
        {
          var b = node.Layout;
          double cx = b.X + b.Width * 0.5;
          double cy = b.Y + b.Height * 0.5;
          // Example: layout X 0 and Width 100 give cx 50. A port midpoint x of 80 exceeds 52, so
          // oppositeX = 100 + 20 = 120 with the default distance. Midpoints within the 2 px margin
          // go left or up.
          if ((sx + tx) * 0.5 > cx + 2)
          {
            oppositeX = b.X + b.Width + distance;
          }
          else
          {
            oppositeX = b.X - distance;
          }
          if ((sy + ty) * 0.5 > cy + 2)
          {
            oppositeY = b.Y + b.Height + distance;
          }
          else
          {
            oppositeY = b.Y - distance;
          }
        }
        else
        {
          // node == null
          oppositeX = sx + distance;
          oppositeY = ty + distance;
        }
      }

      // roundSelfLoop chooses between the arc and the rectangular shape built from the same three
      // points.
      return roundSelfLoop ?
        CreateRoundSelfLoop(sx, sy, oppositeX, oppositeY, tx, ty) :
        CreateRectangleSelfLoop(sx, sy, oppositeX, oppositeY, tx, ty);
    }

    /// <summary>
    /// Creates a folded path with rectangular self-loop. The path always starts and
    /// ends horizontally.
    /// </summary>
    public static GeometryPath CreateRectangleSelfLoop(double sx, double sy, double oppositeX, double oppositeY, double tx, double ty)
    {
      return EdgePathFactory.CreateRectangularPath(sx, sy, oppositeX, oppositeY, tx, ty);
    }

    /// <summary>
    /// Creates a round folded path with self-loop. The path always starts and
    /// ends horizontally.
    /// </summary>
    public static GeometryPath CreateRoundSelfLoop(double sx, double sy, double oppositeX, double oppositeY, double tx, double ty)
    {
      return EdgePathFactory.CreateArcPath(sx, sy, oppositeX, oppositeY, tx, ty);
    }

    /// <summary>
    /// Turns each corner between two non-collinear LineTo segments into a quadratic curve whose
    /// control point is the corner. The path is cut back by half the smoothing along each segment,
    /// or by half the segment when it is shorter than the smoothing. currentX/Y holds the pending
    /// corner that has not been emitted yet; lastX/Y holds the point before it. Curves, moves and
    /// closes pass through after the pending point is flushed.
    /// </summary>
    private GeometryPath SmoothPath(GeometryPath path)
    {
      double smoothing = GetSmoothing();
      if (smoothing <= 0 || path.IsEmpty())
      {
        return path;
      }
      double halfSmoothing = smoothing * 0.5;
      var it = path.GetCursor();
      it.MoveToLast();
      // Capacity is twice the last segment's index, because each corner may add both a line and a
      // curve.
      var newPath = new GeometryPath(it.Index * 2);
      it.Reset();
      double currentX = double.NaN, currentY = 0;
      // Segments before the first MoveTo are dropped. If there is none, currentX stays NaN and an
      // empty path is returned.
      while (it.MoveNext())
      {
        if (it.GetSegmentKind() == PathSegmentType.MoveTo)
        {
          newPath.MoveTo(currentX = it.GetEndX(), currentY = it.GetEndY());
          break;
        }
      }
      double lastX = currentX, lastY = currentY;
      double[] points = new double[6];
      if (double.IsNaN(currentX))
      {
        return newPath;
      }
      while (it.MoveNext())
      {
        it.GetSegment(points);
        double x1 = points[0];
        double y1 = points[1];
        switch (it.GetSegmentKind())
        {
          case PathSegmentType.QuadTo:
            // Flushes the pending corner as a straight line before copying the curve.
            newPath.LineTo(currentX, currentY);
            newPath.QuadTo(x1, y1, currentX = lastX = points[2], currentY = lastY = points[3]);
            break;
          case PathSegmentType.Close:
            newPath.LineTo(currentX, currentY);
            newPath.Close();
            break;
          case PathSegmentType.MoveTo:
            newPath.LineTo(currentX, currentY);
            newPath.MoveTo(currentX = lastX = x1, currentY = lastY = y1);
            break;
          case PathSegmentType.CubicTo:
            newPath.LineTo(currentX, currentY);
            newPath.CubicTo(x1, y1, points[2], points[3], currentX = lastX = points[4], currentY = lastY = points[5]);
            break;
          case PathSegmentType.LineTo:
            double dx = x1 - currentX;
            double dy = y1 - currentY;
            // Zero-length lines are skipped entirely.
            if (dx == 0 && dy == 0)
            {
              continue;
            }
            double px = currentX - lastX;
            double py = currentY - lastY;
            // First line after a move: there is no incoming direction to smooth, so the point only
            // becomes pending.
            if (px == 0 && py == 0)
            {
              lastX = currentX;
              lastY = currentY;
              currentX = x1;
              currentY = y1;
              continue;
            }
            double len = Math.Sqrt(px * px + py * py);
            double lineLength = Math.Sqrt(dx * dx + dy * dy);
            double dot = px * dx + py * dy;
            // A corner is smoothed unless the cosine of its angle is within 0.0001 of 1, meaning a
            // straight continuation. Example with smoothing 10: incoming 6 gives min 3 and
            // outgoing 40 gives next 5, so the line stops 3 before the corner and the curve ends 5
            // after it.
            if (len != 0 && lineLength != 0 && !(Math.Abs(dot / (len * lineLength) - 1) < 0.0001))
            {
              double min = len < smoothing ? len * 0.5 : halfSmoothing;
              newPath.LineTo(currentX - px * min / len,
                             currentY - py * min / len);
              double next = lineLength < smoothing ? lineLength * 0.5 : halfSmoothing;
              double ratio = next / lineLength;
              newPath.QuadTo(currentX, currentY,
                             currentX + dx * ratio,
                             currentY + dy * ratio);
              lastX = currentX;
              lastY = currentY;
            }
            else if (len > smoothing * 0.25 && lineLength > 0)
            {
              newPath.LineTo(currentX, currentY);
              lastX = currentX;
              lastY = currentY;
            }
            currentX = x1;
            currentY = y1;
            break;
          default:
            // Only the five segment kinds above are accepted.
            throw new ArgumentOutOfRangeException();
        }
      }
      // Emits the final pending point.
      if (!double.IsNaN(currentX))
      {
        newPath.LineTo(currentX, currentY);
      }
      return newPath;
    }

    /// <summary>
    /// Gets the smoothing distance for the edge lines.
    /// </summary>
    protected virtual double GetSmoothing()
    {
      // The default of 0 disables smoothing in SmoothPath.
      return 0;
    }

    /// <summary>Checks if there is a location close to p.</summary>
    /// <param name="p">the location to be checked for proximity.</param>
    /// <param name="ctx">Reference to the current input context.</param>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // Without a pen the edge is never hit.
      if (GetPen() == null)
      {
        return false;
      }
      if (!isHitConfigured)
      {
        // Cheap check before configuring: a square centred on p with half-size three hit radii
        // plus half the pen thickness. With radius 2 and thickness 4 it is 16 by 16, and edges not
        // visible in it are rejected.
        double distance = ctx.HitTestRadius * 3 + GetPen().Thickness * 0.5;
        if (!IsVisible(new RectD(p.X - distance, p.Y - distance, distance + distance, distance + distance), ctx))
        {
          return false;
        }
        if (!isHitConfigured)
        {
          Configure();
        }
      }
      if (paintData == null)
      {
        return false;
      }
      return paintData.IsHit(p, ctx);
    }

    /// <summary>Checks if the edge is in the box, inclusive the box's border path.</summary>
    /// <param name="box">the box to be checked for inclusion.</param>
    /// <param name="ctx">Reference to the current input context.</param>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      // Uses the last configuration and does not configure again.
      if (paintData == null)
      {
        return false;
      }
      return (paintData.IsInBox(box, ctx));
    }

    /// <summary>Returns an <see cref="IHitTestable"/> instance that is used for hit testing this edge.</summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override IHitTestable GetHitTestable(IEdge item, IEdgeStyle style)
    {
      // Binds the renderer to this edge and style and marks the configuration stale, so IsHit
      // configures for it. A style of another type gets HitTests.Never.
      isHitConfigured = false;
      if (style is TStyle)
      {
        SetStyle((TStyle)style);
        SetItem(item);
        return this;
      }
      return HitTests.Never;
    }

    /// <summary>Gets the bounds of the edge by also considering the source and target arrows.</summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override RectD GetBounds(ICanvasContext ctx)
    {
      // Adds each arrow's bounds to the stroke bounds. Arrows are fetched fresh here and skipped
      // when they are null or have no anchor.
      if (paintData == null)
      {
        return RectD.Empty;
      }
      else
      {
        RectD result = paintData.GetBounds(ctx);
        var rbpSource = GetSourceArrow();
        if (rbpSource != null)
        {
          PointD anchorPoint, arrowDirection;
          if (GetSourceArrowAnchor(rbpSource, out anchorPoint, out arrowDirection))
          {
            var vpt = rbpSource.GetBoundsProvider(item, true, anchorPoint, arrowDirection);
            result += vpt.GetBounds(ctx);
          }
        }
        var rbpTarget = GetTargetArrow();
        if (rbpTarget != null)
        {
          PointD anchorPoint, arrowDirection;
          if (GetTargetArrowAnchor(rbpTarget, out anchorPoint, out arrowDirection))
          {
            var vpt = rbpTarget.GetBoundsProvider(item, false, anchorPoint, arrowDirection);
            result += vpt.GetBounds(ctx);
          }
        }
        return result;
      }
    }
  }
}
