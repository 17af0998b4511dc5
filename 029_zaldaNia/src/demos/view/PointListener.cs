/*
 * Draws a small ellipse marker at a watched point on a canvas, in one of two sizing modes.
 * PointPositionListener holds the point and a single PointListener descriptor, and AddCanvasObject
 * registers the point with that descriptor in a canvas group. Each time the canvas asks the
 * descriptor for a visual creator, bounds provider or visibility testable, it copies the user
 * object's coordinates into its own MutablePoint and returns itself, so one of those calls must
 * come before bounds or visuals are computed. UpdateScale chooses between a marker of constant
 * view size and one sized in world units from the zoom level.
 */
using System.ComponentModel;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Rendering;

namespace demos.view
{

  /// <summary>
  /// Installs a small ellipse marker that is drawn at the location of a point.
  /// </summary>
  public class PointPositionListener : IPositionListener, IModelItemPositionListener
  {

    private readonly IPoint position;
    /// <summary>
    /// One descriptor serves every canvas object this instance adds; the Pen, Brush and UpdateScale
    /// properties write straight into it, so a change affects all of those markers.
    /// </summary>
    private readonly PointListener listener = new PointListener();

    /// <summary>
    /// Creates a new PointPositionListener that monitors the given 'point'
    /// </summary>
    public PointPositionListener([NotNull] IPoint point)
    {
      position = point;
    }

    /// <summary>
    /// Specifies the <see cref="Pen"/> to use for drawing the 'marker'.
    /// </summary>
    [Nullable]
    public Pen Pen
    {
      get { return listener.Pen; }
      set { listener.Pen = value; }
    }

    /// <summary>
    /// Specifies the <see cref="Brush"/> to use for drawing the 'marker'.
    /// </summary>
    [Nullable]
    public Brush Brush
    {
      get { return listener.Brush; }
      set { listener.Brush = value; }
    }
    /// <summary>
    /// Specifies the scaling mode of the 'marker'. The default is <c>true</c>. 
    /// </summary>
    [DefaultValue(true)]
    public bool UpdateScale
    {
      get { return listener.UpdateScale; }
      set { listener.UpdateScale = value; }
    }

    /// <summary>
    /// Hook method that retrieves the point to watch for the
    /// given user object value.
    /// </summary>
    [Nullable]
    protected virtual IPoint GetModelItemToWatch([Nullable] object userObject)
    {
      // The default ignores userObject and returns the point given to the constructor; subclasses
      // can pick the point from the item instead.
      return position;
    }

    public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
    {
      var point = GetModelItemToWatch(item);
      // A null point adds nothing and makes the method return null.
      if (point != null)
        return group.AddChild(point, listener);
      return null;
    }

    /// <summary>
    /// Internal ICanvasObjectDescriptor, IBoundsProvider, IVisualCreator, and IVisibilityTestable implementation.
    /// </summary>
    private class PointListener : ICanvasObjectDescriptor, IBoundsProvider, IVisualCreator, IVisibilityTestable
    {
      /// <summary>
      /// Scratch copy of the current user object's location, overwritten by each Get* call below;
      /// GetBounds and the visual methods read only this copy.
      /// </summary>
      private readonly MutablePoint point;

      [Nullable]
      public Brush Brush = Brushes.Black;
      [Nullable]
      public Pen Pen = Pens.White;

      public bool UpdateScale = true;

      public PointListener()
      {
        point = new MutablePoint(0, 0);
      }

      #region IBoundsProvider implementation

      public RectD GetBounds(ICanvasContext context)
      {
        // In scaled mode the bounds come from a square reaching 3 view units on each side of the
        // point, whose four corners are converted separately and united starting from RectD.Empty.
        if (UpdateScale)
        {
          var outputModel = context as IRenderContext;
          if (outputModel == null)
          {
            // Without a render context, the canvas control converts to view coordinates and back
            // to world coordinates.
            var model = context.CanvasControl;
            var p = model.ToViewCoordinates(point.ToPointD());
            double d = 3;
            return RectD.Empty
              + model.ToWorldCoordinates(p - new PointD(d, d))
              + model.ToWorldCoordinates(p + new PointD(-d, d))
              + model.ToWorldCoordinates(p + new PointD(d, -d))
              + model.ToWorldCoordinates(p + new PointD(d, d));
          }
          // With a render context, the view-space corners are instead mapped through its
          // ViewTransform.
          var pp = outputModel.ToViewCoordinates(point.ToPointD());
          var transform = outputModel.ViewTransform;
          double dd = 3;
          return RectD.Empty
            + GetPointD(pp - new PointD(dd, dd), transform)
            + GetPointD(pp + new PointD(-dd, dd), transform)
            + GetPointD(pp + new PointD(dd, -dd), transform)
            + GetPointD(pp + new PointD(dd, dd), transform);
        }
        // Unscaled mode uses a world square of side 6/zoom around the point; zoom 2 gives f = 0.5
        // and the rect (X - 1.5, Y - 1.5, 3, 3).
        var f = 1 / context.ZoomLevel;
        return new RectD(point.X - 3 * f, point.Y - 3 * f, 6 * f, 6 * f);
      }

      private PointD GetPointD(PointD location, GeneralTransform transform)
      {
        return (PointD)transform.Transform((System.Windows.Point)location);
      }


      #endregion


      #region IVisualCreator implementation

      public Visual CreateVisual(IRenderContext context)
      {
        if (!UpdateScale)
        {
          // Unscaled mode returns a bare Ellipse and stores f in its render data cache;
          // UpdateVisual recognizes this mode by that double.
          const int p = 6;
          var f = 1 / context.ZoomLevel;
          // Stroke thickness scales with f as well, and is 1 when there is no Pen; Pen thickness 2
          // at zoom 4 gives 0.5.
          var lm = new System.Windows.Shapes.Ellipse
          {
            Width = p * f,
            Height = p * f,
            Fill = Brush,
            Stroke = Pen?.Brush,
            StrokeThickness = Pen?.Thickness * f ?? 1
          };
          DomainHelpers.SetCanvasArrangeRect(lm, (System.Windows.Rect)GetBounds(context));
          DomainHelpers.SetRenderDataCache<double>(lm, f);
          return lm;
        }
        else
        {
          // Scaled mode puts a 6 by 6 ellipse at the point's view coordinates inside a PanelVisual
          // that carries the view transform; it stores no cache value, which marks this mode.
          const int p = 6;
          var marker = new System.Windows.Shapes.Ellipse
          {
            Width = p,
            Height = p,
            Fill = Brush
          };
          DomainHelpers.SetPen(marker, Pen);
          DomainHelpers.SetCanvasArrangeRect(marker, (System.Windows.Rect)RectD.FromCenter(context.ToViewCoordinates(point.ToPointD()), new SizeD(p, p)));
          var lm = new PanelVisual();
          lm.Transform = context.ViewTransform;
          lm.Children.Add(marker);
          return lm;
        }
      }

      public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        var val = DomainHelpers.GetRenderDataCache<object>(oldVisual);
        // The cache shows which mode built oldVisual; when that differs from the current
        // UpdateScale, a new visual is built instead.
        if (val is double && UpdateScale || val == null && !UpdateScale)
        {
          return CreateVisual(context);
        }
        if (val is double)
        {
          var marker = (System.Windows.Shapes.Ellipse)oldVisual;
          var f = 1 / context.ZoomLevel;
          var value = (double)val;
          var bounds = GetBounds(context);
          
          // Size and stroke are rewritten only when the zoom factor differs from the cached one,
          // while the arrange rect is refreshed every time because the point may have moved.
          if (value != f)
          {
            marker.Width = 6 * f;
            marker.Height = 6 * f;
            marker.StrokeThickness = Pen?.Thickness * f ?? 1;
            DomainHelpers.SetRenderDataCache<double>(marker, f);
          }

          if (marker.Fill != Brush)
          {
            marker.Fill = Brush;
          }
          if (marker.Stroke != Pen?.Brush)
          {
            marker.Stroke = Pen?.Brush;
          }

          DomainHelpers.SetCanvasArrangeRect(marker, (System.Windows.Rect)bounds);
        }
        else
        {
          var lm = (PanelVisual)oldVisual;
          // The marker is the panel's first child, as added by CreateVisual.
          var marker = (System.Windows.Shapes.Ellipse)lm.Children[0];
          if (lm.Transform != context.ViewTransform)
          {
            lm.Transform = context.ViewTransform;
          }

          DomainHelpers.SetPen(marker, Pen);
          if (marker.Fill != Brush)
          {
            marker.Fill = Brush;
          }

          DomainHelpers.SetCanvasArrangeRect(
            marker,
            (System.Windows.Rect)RectD.FromCenter(
              context.ToViewCoordinates(point.ToPointD()),
              new SizeD(6, 6)));
        }
        // Both update branches modify and return the same visual object.
        return oldVisual;
      }

      #endregion


      #region IVisibilityTestable implementation

      public bool IsVisible(ICanvasContext context, RectD rectangle)
      {
        return GetBounds(context).Intersects(rectangle);
      }

      #endregion


      #region ICanvasObjectDescriptor implementation

      public IVisualCreator GetVisualCreator(object forUserObject)
      {
        // The cast requires forUserObject to be an IPoint and throws for any other object.
        PointExtensions.Relocate(point, (IPoint)forUserObject);
        return this;
      }

      public bool IsDirty(ICanvasContext context, ICanvasObject canvasObject)
      {
        // Reports a change every time, so the visual is never treated as up to date.
        return true;
      }

      public IBoundsProvider GetBoundsProvider(object forUserObject)
      {
        PointExtensions.Relocate(point, (IPoint)forUserObject);
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(object forUserObject)
      {
        PointExtensions.Relocate(point, (IPoint)forUserObject);
        return this;
      }

      public IHitTestable GetHitTestable(object forUserObject)
      {
        // The marker is never hit by hit tests.
        return HitTestables.Never;
      }
      #endregion
    }
  }
}
