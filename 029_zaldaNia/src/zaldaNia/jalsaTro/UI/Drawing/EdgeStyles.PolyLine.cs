/*
 * Draws an edge as a chain of EdgeSegmentControls, one per segment of the path produced by the
 * style's inner path style, each laid out as an oriented rectangle along that segment. Bounds,
 * visibility, hit, marquee and path-measure queries are passed to the inner style's renderer; when
 * the style is not an IEdgeSegmentStyle, they return empty or never-matching objects. Every Get*
 * call stores the item and style in fields that CreateVisual, UpdateVisual and Lookup later read,
 * so a visual must be built right after the matching GetVisualCreator call. The container keeps a
 * clone of the last path: an equal path only refreshes the existing controls, while a changed path
 * reuses controls by index, adds missing ones and removes extra ones.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Drawing {
  public class SegmentedEdgeVisualCreator : IEdgeStyleRenderer, IVisualCreator, ILookupSource {
    /// <summary>
    /// These two fields are the state shared between the Get* calls and the visual and lookup calls
    /// that follow them.
    /// </summary>
    private IEdge item;
    private IEdgeSegmentStyle style;

    protected IEdge Item {
      get { return item; }
      set { item = value; }
    }

    protected IEdgeSegmentStyle Style {
      get { return style; }
      set { style = value; }
    }

    #region IEdgeStyleRenderer Members

    /// <summary>
    /// A non-segment style yields the null provider, so nothing is drawn for the edge.
    /// </summary>
    public IVisualCreator GetVisualCreator(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      if (Style == null) {
        return NullVisualProvider.Instance;
      }
      return this;
    }

    public IBoundsProvider GetBoundsProvider(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      if (Style == null) {
        return RectBounds.Empty;
      }
      IEdgeStyle paintStyle = GetPathStyle(Style);
      return paintStyle.Renderer.GetBoundsProvider(item, paintStyle);
    }

    public IVisibilityTest GetVisibilityTest(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      if (Style == null) {
        return VisibilityTests.Never;
      }
      IEdgeStyle paintStyle = GetPathStyle(Style);
      return paintStyle.Renderer.GetVisibilityTest(item, paintStyle);
    }

    public IHitTestable GetHitTestable(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      if (Style == null) {
        return HitTests.Never;
      }
      IEdgeStyle paintStyle = GetPathStyle(Style);
      return paintStyle.Renderer.GetHitTestable(item, paintStyle);
    }

    public IBoxHitTester GetMarqueeTestable(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      if (Style == null) {
        return ConstantInBoxTest.Never;
      }
      IEdgeStyle paintStyle = GetPathStyle(Style);
      return paintStyle.Renderer.GetMarqueeTestable(item, paintStyle);
    }

    public ILookupSource GetContext(IEdge item, IEdgeStyle style) {
      Item = item;
      Style = style as IEdgeSegmentStyle;
      return this;
    }

    #endregion

    #region ILookupSource Members

    public virtual object Lookup(System.Type type) {
      return LookupContext(Style, Item, type);
    }

    #endregion

    #region IVisualCreator Members

    /// <summary>
    /// A new container has no stored path, so BuildSegmentVisual compares the path against an empty
    /// one.
    /// </summary>
    Visual IVisualCreator.CreateVisual(IPaintContext ctx) {
      CanvasLayer panel = new SegmentContainer();
      IEdgeStyle paintStyle = GetPathStyle(Style);
      IPathMeasure shape = paintStyle.Renderer.CreatePathMeasure(Item, paintStyle);
      return BuildSegmentVisual(ctx, shape.GetPath(), panel);
    }

    internal CanvasLayer BuildSegmentVisual(IPaintContext ctx, [CanBeNull]GeometryPath path, CanvasLayer panel)
    {
      SegmentContainer container = panel as SegmentContainer;
      // Using an empty path as the baseline means a first build with a non-empty path always takes
      // the rebuild branch.
      GeometryPath lastPath = WindowsExtensions.GetData<GeometryPath>(panel) ?? new GeometryPath(0);
      if (ReferenceEquals(lastPath, path) || ((System.IEquatable<GeometryPath>)lastPath).Equals(path))
      {
        // the path didn't change, so only the existing segments are refreshed
        IEdge edge = Item;
        IEdgeSegmentStyle segmentStyle = Style;
        // Hover is read once from the container and applied to every child, which keeps all
        // segments in the same state.
        bool mouseOverEdge = container != null && container.MouseOverSegment != null;
        foreach (Visual visual in panel.Children)
        {
          var es = visual as EdgeSegmentControl;
          if (es != null)
          {
            es.RefreshSegmentWithHover(ctx, edge, segmentStyle, mouseOverEdge);
          }
        }
        return panel;
      }

      // A clone is stored so that later changes to the caller's path cannot alter the baseline for
      // the next comparison.
      WindowsExtensions.SetData<GeometryPath>(panel, path != null ? (GeometryPath)path.Clone() : null);
      // A null path is walked as an empty one, so it produces no segments and all existing
      // children are removed.
      var cursor = path != null ? path.GetCursor() : new GeometryPath(0).GetCursor();
      double[] coords = new double[6];
      double sourceX = 0, sourceY = 0, startX = 0, startY = 0;
      int segment = 0, segmentCount = 0;

      // count the segments
      while (cursor.MoveNext()) {
        switch (cursor.GetSegment(coords)) {
          case PathSegmentType.LineTo:
          case PathSegmentType.QuadTo:
          case PathSegmentType.CubicTo:
          case PathSegmentType.Close:
            segmentCount++;
            break;
        }
      }
      cursor.Reset();

      while (cursor.MoveNext()) {
        double targetX, targetY;
        switch (cursor.GetSegment(coords)) {
          // MoveTo starts a subpath and records its start point for a later Close; it produces no
          // segment.
          case PathSegmentType.MoveTo:
            sourceX = startX = coords[0];
            sourceY = startY = coords[1];
            break;
          case PathSegmentType.LineTo:
            targetX = coords[0];
            targetY = coords[1];
            // add next segment
            AddSegment(ctx, panel, segment, segmentCount, sourceX, sourceY, targetX, targetY);
            segment++;
            sourceX = targetX;
            sourceY = targetY;
            break;
          case PathSegmentType.QuadTo:
            // For a quadratic curve, coords[0..1] hold the control point, which is ignored, so the
            // segment is the straight chord to the end point.
            targetX = coords[2];
            targetY = coords[3];

            // add next segment - note: _just_ an approximation
            AddSegment(ctx, panel, segment, segmentCount, sourceX, sourceY, targetX, targetY);
            segment++;
            sourceX = targetX;
            sourceY = targetY;
            break;
          case PathSegmentType.CubicTo:
            targetX = coords[4];
            targetY = coords[5];

            // add next segment - note: _just_ an approximation
            AddSegment(ctx, panel, segment, segmentCount, sourceX, sourceY, targetX, targetY);
            segment++;
            sourceX = targetX;
            sourceY = targetY;
            break;
          case PathSegmentType.Close:
            // add the closing segment back to the start
            AddSegment(ctx, panel, segment, segmentCount, sourceX, sourceY, startX, startY);
            segment++;
            sourceX = startX;
            sourceY = startY;
            break;
        }
      }

      // remove superfluous segments that weren't used
      while (segment < panel.Children.Count) {
        panel.Children.RemoveAt(panel.Children.Count - 1);
      }
      return panel;
    }

    private void AddSegment(IPaintContext ctx, CanvasLayer panel, int index, int segmentCount, double sourceX, double sourceY, double targetX, double targetY) {
      // compute the segment layout
      var layout = new OrientedRectangle2();
      var style = this.Style;
      double height = GetSegmentThickness(style);
      double deltaX = targetX - sourceX, deltaY = targetY - sourceY;
      double length = System.Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
      layout.Width = length;
      layout.Height = height;
      if (length > 0) {
        // The up vector is the direction turned 90 degrees. A segment (0,0)→(10,0) gets up (0,-1),
        // which points up on screen, while right to left gives (0,1).
        layout.UpY = -deltaX / length;
        layout.UpX = deltaY / length;
      } else {
        // A zero-length segment has no direction, so it uses the same up vector as a left-to-right
        // segment.
        layout.UpY = -1;
        layout.UpX = 0;
      }
      double ph = height*0.5;
      // The anchor is moved half the thickness against the up vector, which centres the rectangle
      // on the line. With source (0,0), thickness 4 and up (0,-1), the anchor is (0,2) and the
      // rectangle spans y from 2 to -2.
      layout.AnchorX = sourceX - layout.UpX*ph;
      layout.AnchorY = sourceY - layout.UpY*ph;

      EdgeSegmentControl child;
      bool autoFlip = IsAutoFlip(style);
      // A segment is flipped only when auto-flip is on and its up vector points down the screen.
      bool flipped = autoFlip && layout.UpY > 0;

      if (index < panel.Children.Count) {
        // Controls are reused by position; the cast assumes every child of the container is an
        // EdgeSegmentControl.
        child = (EdgeSegmentControl)panel.Children[index];
        child.RefreshSegment(ctx, item, style, new SegmentLocation(segmentCount, index, layout, flipped));
      } else {
        child = style.CreateControl(ctx, item);
        child.InitializeSegment(ctx, item, style, new SegmentLocation(segmentCount, index, layout, flipped));
        panel.Add(child);
      }
      // Arranging happens after configuration, so the width and height have already been applied.
      Arrange(child, layout, autoFlip);
    }

    /// <summary>
    /// Arranges a segment according to its layout. This default implementation is suitable
    /// for the default template of <see cref="EdgeSegmentControl"/>. 
    /// </summary>
    protected virtual void Arrange([NotNull]UIElement element, IOrientedAnchor layout, bool autoFlip) {
      ShapeRenderUtil.ApplyBoundsTransform(element, layout, autoFlip);
    }

    Visual IVisualCreator.UpdateVisual(IPaintContext ctx, Visual oldVisual) {
      CanvasLayer panel = oldVisual as CanvasLayer;
      // The old container is reused only if it holds a stored path; otherwise a new visual is
      // created.
      if (panel != null && WindowsExtensions.GetData<GeometryPath>(panel) != null) {
        IEdgeStyle paintStyle = GetPathStyle(Style);
        IPathMeasure shape = paintStyle.Renderer.CreatePathMeasure(Item, paintStyle);
        return BuildSegmentVisual(ctx, shape.GetPath(), panel);
      }
      return ((IVisualCreator)this).CreateVisual(ctx);
    }

    #endregion

    #region Style method dispatching
    /// <summary>
    /// These overridable hooks are the only places where the creator reads style settings, so
    /// subclasses can change lookup, flipping, thickness or the inner path style here.
    /// </summary>
    protected virtual object LookupContext([NotNull]IEdgeSegmentStyle style, [NotNull]IEdge edge, System.Type type) {
      return style.ContextLookup.Lookup(edge, type);
    }

    protected virtual bool IsAutoFlip([NotNull]IEdgeSegmentStyle style) {
      return style.AutoFlip;
    }

    protected virtual double GetSegmentThickness([NotNull]IEdgeSegmentStyle style) {
      return style.SegmentThickness;
    }

    protected virtual IEdgeStyle GetPathStyle([NotNull]IEdgeSegmentStyle style) {
      return style.PathStyle;
    }
    #endregion

    #region IPathMeasure Members
    public virtual IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style) {
      // The cast throws InvalidCastException when the style is not an IEdgeSegmentStyle.
      IEdgeStyle paintStyle = GetPathStyle((IEdgeSegmentStyle)style);
      return paintStyle.Renderer.CreatePathMeasure(edge, paintStyle);
    }
    #endregion

    #region Installation
    public virtual void Install(ICanvasInstallContext context, IEdge item) {
      CanvasModelExtensions.Add(context, item, EdgeStyleDescriptor.Instance);
    }
    #endregion

    /// <summary>
    /// Tracks which child segment is under the pointer and mirrors that state onto all children.
    /// </summary>
    internal sealed class SegmentContainer : CanvasLayer
    {
      private EdgeSegmentControl _segment;
      public EdgeSegmentControl MouseOverSegment {
        get { return _segment; }
        set {
          // The broadcast runs only when the value changes. Switching directly from one segment to
          // another still sends true to every child.
          if (_segment != value) {
            foreach (Visual visual in Children) {
              var child = visual as EdgeSegmentControl;
              if (child != null) {
                child.SetMouseOverEdge(value != null);
              }
            }
          }
          _segment = value;
        }
      }

      protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved) {
        base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        // When the hovered segment is removed, the reference is cleared so that the remaining
        // siblings drop their highlight.
        if (MouseOverSegment != null && visualRemoved == MouseOverSegment) {
          MouseOverSegment = null;
        }
      }
    }
  }
}
