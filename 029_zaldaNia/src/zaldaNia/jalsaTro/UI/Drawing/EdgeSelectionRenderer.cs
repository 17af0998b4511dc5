using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Rendering constructs for edge selection visualization.
  /// <para>
  /// This implementation visualizes the bends of the edge and the path that they describe.
  /// </para>
  /// </summary>
  /// <remarks>
  /// You may subclass this class in order to further customize the visual appearance.
  /// </remarks>
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class EdgeSelectionRenderer : CanvasItemModel, HighlightPaintableKey, FocusPaintableKey
  {
    /// <summary>
    /// Shared fallback pen; it is frozen in the static constructor so the same instance can be
    /// handed to every installed creator without copying.
    /// </summary>
    private static readonly Pen PEN;
    private static readonly System.Windows.Media.Drawing BEND_TEMPLATE_DRAWING;

    /// <summary>
    /// The key to use to override the <see cref="Pen"/> used for rendering the edge or 
    /// focus indicator in the <see cref="CanvasControl"/>'s <see cref="CanvasControl.Resources"/>.
    /// </summary>
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey PenKey;

    /// <summary>
    /// The key to use to override the <see cref="System.Windows.Media.Drawing"/> for bend indicators
    /// in the <see cref="CanvasControl"/>'s <see cref="CanvasControl.Resources"/>.
    /// </summary>
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey BendTemplateKey;

    static EdgeSelectionRenderer()
    {
      // The selection pen key uses the name "Pen" while the derived renderers use "PenKey";
      // changing either string changes which resource entry overrides it.
      PenKey = new ComponentResourceKey(typeof(EdgeSelectionRenderer), "Pen");
      BendTemplateKey = new ComponentResourceKey(typeof(EdgeSelectionRenderer), "BendTemplateKey");

      // A 3 px light gray line; GetBounds inflates by the thickness of whichever pen is used.
      PEN = new Pen(Brushes.LightGray, 3) { MiterLimit = 1.6f };
      PEN.Freeze();
      // Taken from the shared resource dictionary; if the entry is missing or is not a Drawing,
      // this stays null and no bend markers are drawn.
      BEND_TEMPLATE_DRAWING = Resources.GetResourceDictionary()["DefaultBendDrawing"] as System.Windows.Media.Drawing;
    }

    /// <summary>
    /// Installs this renderer for the supplied item.
    /// </summary>
    /// <remarks>
    /// This method adds the appropriate visuals to the supplied context's canvas object group
    /// and registers the created canvas object with the context.
    /// This is done only if the supplied item is an edge.
    /// </remarks>
    public void Install(ICanvasInstallContext context, object item)
    {
      // Items that are not edges are ignored, so nothing is registered for them.
      if (item is IEdge)
      {
        // The pen and bend drawing are looked up once at install time; a later change to the
        // canvas resources only affects items installed afterwards.
        System.Windows.Media.Drawing drawing = GetBendDrawing(context, (IEdge) item);
        Pen pen = GetPen(context, (IEdge) item);
        context.RegisterCanvasObject(context.Canvas.Add(item, new EdgeSelectionVisualCreator(drawing, pen), context.CanvasObjectGroup));
      }
    }

    /// <summary>
    /// Provides the pen to use for rendering the selection indicator at the supplied edge.
    /// </summary>
    protected virtual Pen GetPen(ICanvasInstallContext context, IEdge edge)
    {
      // A resource that is missing or not a Pen falls back to the frozen default.
      return context.Canvas.TryGetResource(PenKey) as Pen ?? PEN;
    }

    /// <summary>
    /// Provides the drawing to be rendered for each edge bend.
    /// </summary>
    protected virtual System.Windows.Media.Drawing GetBendDrawing(ICanvasInstallContext context, IEdge edge)
    {
      // A null result is allowed here and means "draw no bend markers" in SelectionVisual.Render.
      return context.Canvas.TryGetResource(BendTemplateKey) as System.Windows.Media.Drawing ?? BEND_TEMPLATE_DRAWING;
    }

    /// <summary>
    /// Groups rendering and style constructs for a certain item in one place.
    /// </summary>
    internal sealed class EdgeSelectionVisualCreator : ICanvasObjectDescriptor, IBoundsProvider, IVisualCreator
    {
      private readonly System.Windows.Media.Drawing bendVisual;
      private readonly Pen pen;
      /// <summary>
      /// Set by GetVisualCreator and GetBoundsProvider, so the bounds and visual calls act on
      /// whichever edge was passed last.
      /// </summary>
      private IEdge edge;

      public EdgeSelectionVisualCreator(System.Windows.Media.Drawing bendVisual, Pen pen)
      {
        this.bendVisual = bendVisual;
        this.pen = pen;
      }

      /// <summary>
      /// Calculates the bounds of the edge visual using the pen dimensions.
      /// Uses the <paramref name="ctx"/> zoom level to scale the visual appropriately.
      /// </summary>
      public RectD GetBounds(ICanvasContext ctx)
      {
        RectD result = RectD.Empty;
        GeometryPath p = GetCachedVisual(edge);
        if (p != null)
        {
          RectD pdb = p.GetBounds();
          // Dividing by zoom keeps the padding constant on screen; at zoom 2 a 3 px pen adds 1.5
          // world units on each side.
          RectD shThickness = pdb.Inflate((pen ?? PEN).Thickness / ctx.Zoom);
          result = shThickness;
        }
        // Bends are added separately so their markers stay inside the bounds even if the path
        // measure's path does not pass through them.
        foreach (IBend bend in edge.Bends)
        {
          result += bend.Location.ToPointD();
        }
        // The extra 3 px screen margin leaves room for the bend markers; at zoom 0.5 this is 6
        // world units.
        return result.Inflate(3.0 / ctx.Zoom);
      }

      /// <summary>
      /// Sets up the visual that is to be used when creating our visuals.
      /// This object returns itself if the provided userObject is an edge.
      /// Otherwise a <see cref="NullVisualProvider"/> is returned since this renderer
      /// only works on edges for now.
      /// </summary>
      public IVisualCreator GetVisualCreator(object forUserObject)
      {
        edge = forUserObject as IEdge;
        return edge != null ? (IVisualCreator) this : NullVisualProvider.Instance;
      }

      /// <summary>
      /// Accepts every canvas object in every context.
      /// </summary>
      public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
      {
        // No filtering, so every canvas object is handled by this descriptor.
        return true;
      }

      /// <summary>
      /// Sets up the bounds provider for cases when we don't provider a visual.
      /// This sets up an empty <see cref="IBoundsProvider"/> if the provided object
      /// is not an edge.
      /// </summary>
      public IBoundsProvider GetBoundsProvider(object forUserObject)
      {
        edge = forUserObject as IEdge;
        return edge != null ? (IBoundsProvider) this : RectBounds.Empty;
      }

      /// <summary>
      /// Provides a visibility test that always reports the item as visible.
      /// </summary>
      public IVisibilityTest GetVisibilityTest(object forUserObject)
      {
        return VisibilityTests.Always;
      }

      /// <summary>
      /// The indicator never takes hits, so clicks pass through to the edge below.
      /// </summary>
      public IHitTestable GetHitTestable(object forUserObject)
      {
        return HitTests.Never;
      }

      /// <summary>
      /// Creates the visual to be used within a <see cref="CanvasControl"/>.
      /// </summary>
      /// <seealso cref="GetCachedVisual"/>
      public Visual CreateVisual(IPaintContext ctx)
      {
        return new SelectionVisual().Render(ctx, edge, pen, bendVisual);
      }

      /// <summary>
      /// Gets the path for an edge, either from its path measure or built from its ports and bends.
      /// </summary>
      /// <param name="edge">The edge for which the path is requested.</param>
      /// <returns>The path.</returns>
      [CanBeNull]
      private static GeometryPath GetCachedVisual(IEdge edge)
      {
        // A path measure, when present, supplies the exact geometry, such as curves; otherwise a
        // polyline is built.
        IPathMeasure pathMeasure = edge.Get<IPathMeasure>();
        if (pathMeasure != null)
        {
          return pathMeasure.GetPath();
        }
        else
        {
          // The capacity holds the source point, each bend, and the target point.
          GeometryPath path = new GeometryPath(edge.Bends.Count + 2);
          path.MoveTo(edge.SourcePort.Location);
          foreach (IBend bend in edge.Bends)
          {
            path.LineTo(bend.Location);
          }
          path.LineTo(edge.TargetPort.Location);
          return path;
        }
      }

      /// <summary>
      /// Updates the existing visual.
      /// </summary>
      /// <seealso cref="GetCachedVisual"/>
      public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
      {
        var visual = oldVisual as SelectionVisual;
        return visual != null ? visual.Render(ctx, edge, pen, bendVisual) : CreateVisual(ctx);
      }

      /// <summary>
      /// Provides a custom visual for the edge rendering.
      /// </summary>
      /// <seealso cref="EdgeSelectionVisualCreator"/>
      internal sealed class SelectionVisual : CanvasLayer
      {
        /// <summary>
        /// Starts as an empty path instead of null, so the first Render with any path counts as
        /// changed.
        /// </summary>
        private GeometryPath oldPath = new GeometryPath();
        private Pen oldPen;
        private System.Windows.Media.Drawing oldBndTemplate;
        private Matrix2D oldTransform;

        public SelectionVisual()
        {
          Path path = new Path();
          path.IsHitTestVisible = false;
          Children.Add(path);
        }

        public Visual Render(IPaintContext ctx, IEdge edge, Pen pen, System.Windows.Media.Drawing bendTemplate)
        {
          // The layer carries the view transform, so the bend positions below are set in view
          // coordinates.
          if (!ctx.ViewTransform.Equals(RenderTransform))
          {
            RenderTransform = ctx.ViewTransform;
          }
          GeometryPath path = GetCachedVisual(edge);
          Matrix2D transform = (Matrix2D)ctx.Transform;

          // A null path compared with the non-null initial oldPath counts as changed, so stale
          // geometry is cleared once.
          bool pathChanged = path != null ? !path.Equals(oldPath) : oldPath != null;
          // The path geometry is rebuilt only when the transform, path or pen changes, which
          // avoids reconfiguring it on every repaint.
          if (!transform.Equals(oldTransform) || pathChanged || pen != oldPen)
          {
            if (path == null)
            {
              ((Path) Children[0]).Data = Geometry.Empty;
            }
            else
            {
              path.ConfigurePath((Path) Children[0], null, pen, transform, ClosedFigureFillMode.Always);
            }
            oldPath = path;
            oldPen = pen;
            oldTransform = transform;
          }

          // Child 0 is always the path, and children 1 to n are one marker per bend; surplus
          // markers from removed bends are dropped first.
          while (Children.Count > edge.Bends.Count + 1)
          {
            Children.RemoveAt(Children.Count - 1);
          }
          if (bendTemplate != null)
          {
            // Starts at 1 to skip the path child at index 0.
            int i = 1;
            foreach (IBend bnd in edge.Bends)
            {
              ContainerVisual cvis;
              if (i <= Children.Count - 1)
              {
                // When the template has changed, existing marker children are replaced instead of
                // reused.
                if (bendTemplate != oldBndTemplate)
                {
                  var containerVisual = CanvasControl.PrepareChildTemplate(bendTemplate, PointD.Origin);
                  // Each marker gets its own TranslateTransform, which is mutated in place below
                  // rather than replaced.
                  containerVisual.Transform = new TranslateTransform();
                  Children[i] = cvis = containerVisual;
                }
                else
                {
                  cvis = (ContainerVisual) Children[i];
                }
              }
              else
              {
                var containerVisual = CanvasControl.PrepareChildTemplate(bendTemplate, PointD.Origin);
                containerVisual.Transform = new TranslateTransform();
                Children.Add(cvis = containerVisual);
              }
              // Markers are positioned in view coordinates so their size does not scale with zoom.
              PointD loc = ctx.WorldToView(bnd.Location.ToPointD());
              TranslateTransform trans = (TranslateTransform) cvis.Transform;
              // Arrange is invalidated only when a coordinate actually moved, which keeps
              // unchanged markers from causing layout work.
              if (trans.X != loc.X)
              {
                InvalidateArrange();
                trans.X = loc.X;
                trans.Y = loc.Y;
              }
              else if (trans.Y != loc.Y)
              {
                InvalidateArrange();
                trans.X = loc.X;
                trans.Y = loc.Y;
              }

              i++;
            }

          }
          else
          {
            // With no template, only the path child is kept.
            while (Children.Count > 1)
            {
              Children.RemoveAt(Children.Count - 1);
            }
          }
          // Recorded after the loop so that every reused marker is compared against the same
          // previous template.
          oldBndTemplate = bendTemplate;
          return this;
        }

      }
    }
  }
}
