using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

#pragma warning disable 612,618
// MelbeTra disable once CheckNamespace
namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A reasonable default implementation of an <see cref="IEdgeStyle"/>.
  /// </summary>
  public abstract class VisualEdgeStyle<TVisual> : IEdgeStyle where TVisual : Visual
  {
    /// <summary>
    /// This must create the visual representation for the given edge.
    /// 
    /// </summary><param name="edge">The edge to create the visual for.</param><param name="renderContext">The context for rendering.</param><returns>
    /// The visual that represents the edge
    /// </returns>
    [CanBeNull]
    protected abstract TVisual CreateVisual([NotNull] IEdge edge, [NotNull] IPaintContext renderContext);

    #region Registrations

    /// <summary>
    /// One adapter per style instance serves as the renderer, installer and every service interface
    /// at once; Lookup hands out this same object.
    /// </summary>
    private readonly ICanvasObjectInstaller<IEdge> renderer = new EdgeVisualAdapter();

    /// <summary>
    /// Gets the renderer for this style.
    /// </summary>
    /// <value>
    /// Returns a dynamically instantiated <see cref="IEdgeStyleRenderer"/>.
    /// </value>
    /// <remarks>
    /// Convenience implementations should not depend on this property
    /// but rather override the provided virtual methods which are called
    /// by this renderer.
    /// </remarks>
    public IEdgeStyleRenderer Renderer
    {
      // The field is typed as the installer interface, so it is cast back to the renderer
      // interface it also implements.
      get { return (IEdgeStyleRenderer)renderer; }
    }

    /// <summary>
    /// A reasonable Renderer implementation that calls the
    /// virtual methods of the surrounding <see cref="VisualEdgeStyle{TVisual}"/>.
    /// 
    /// </summary>
    private sealed class EdgeVisualAdapter : IEdgeStyleRenderer, ICanvasObjectInstaller<IEdge>, IVisualCreator, IBoundsProvider, IVisibilityTest, IHitTestable, IBoxHitTester, ILookupSource, IPathMeasure
    {
      #region style instance

      /// <summary>
      /// The adapter keeps only the most recent item and style; every Get... call below overwrites
      /// them, so a returned service acts on whichever edge was bound last, not necessarily the one
      /// it was fetched for.
      /// </summary>
      private IEdge edge;
      private VisualEdgeStyle<TVisual> style;

      public IVisualCreator GetVisualCreator(IEdge item, IEdgeStyle style)
      {
        // Each accessor rebinds the edge and style before returning itself, so callers must use
        // the returned service before requesting one for another edge.
        this.edge = item;
        // The cast assumes the style passed in is a VisualEdgeStyle with the same TVisual; any
        // other style throws InvalidCastException here.
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(IEdge item, IEdgeStyle style)
      {
        this.edge = item;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public IVisibilityTest GetVisibilityTest(IEdge item, IEdgeStyle style)
      {
        this.edge = item;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public IHitTestable GetHitTestable(IEdge item, IEdgeStyle style)
      {
        this.edge = item;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public IBoxHitTester GetMarqueeTestable(IEdge item, IEdgeStyle style)
      {
        this.edge = item;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public ILookupSource GetContext(IEdge item, IEdgeStyle style)
      {
        this.edge = item;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style)
      {
        this.edge = edge;
        this.style = (VisualEdgeStyle<TVisual>)style;
        return this;
      }

      public void Install(ICanvasInstallContext context, IEdge item)
      {
        // Registration goes through the shared edge descriptor, so installation does not depend on
        // which edge the adapter was last bound to.
        CanvasModelExtensions.Add(context, item, EdgeStyleDescriptor.Instance);
      }


      #endregion

      #region IVisualCreator Members

      Visual IVisualCreator.CreateVisual(IPaintContext context)
      {
        return style.CreateVisual(edge, context);
      }

      Visual IVisualCreator.UpdateVisual(IPaintContext context, Visual oldVisual)
      {
        // A visual of another type cannot be updated in place, so null or foreign visuals fall
        // back to creating a fresh one.
        if (oldVisual != null && oldVisual is TVisual)
        {
          // UpdateVisual may still return a new visual; its default simply calls CreateVisual.
          return style.UpdateVisual(edge, context, (TVisual)oldVisual);
        }
        else
        {
          return style.CreateVisual(edge, context);
        }
      }

      #endregion

      #region IBoundsProvider Members

      RectD IBoundsProvider.GetBounds(ICanvasContext context)
      {
        return style.GetBounds(edge, context);
      }

      #endregion

      #region IVisibilityTest Members

      bool IVisibilityTest.IsVisible(RectD clip, ICanvasContext context)
      {
        return style.IsVisible(edge, clip, context);
      }

      #endregion

      #region IHitTestable Members

      bool IHitTestable.IsHit(PointD p, ICanvasContext context)
      {
        return style.IsHit(edge, p, context);
      }

      #endregion

      #region IBoxHitTester Members

      bool IBoxHitTester.IsInBox(RectD box, ICanvasContext context)
      {
        return style.IsInBox(edge, box, context);
      }

      #endregion

      #region ILookupSource Members

      object ILookupSource.Lookup(Type type)
      {
        return style.Lookup(edge, type);
      }

      #endregion

      #region IPathMeasure Members

      bool IPathMeasure.GetTangent(double ratio, out PointD p, out PointD tangent)
      {
        return style.GetTangent(edge, ratio, out p, out tangent);
      }

      bool IPathMeasure.GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent)
      {
        return style.GetTangent(edge, segmentIndex, ratio, out p, out tangent);
      }

      int IPathMeasure.GetSegmentCount()
      {
        return style.GetSegmentCount(edge);
      }

      GeometryPath IPathMeasure.GetPath()
      {
        return style.GetPath(edge);
      }

      #endregion
    }

    #endregion

    /// <summary>
    /// Updates the visual representation for the given edge.
    /// </summary>
    /// <remarks>The default implementation creates a new visual.</remarks>
    /// <param name="edge">The edge to update the visual for.</param>
    /// <param name="renderContext">The context for rendering.</param>
    /// <param name="oldVisual">The visual that has been created previously.</param>
    /// <returns>The visual that represents the edge</returns>
    [CanBeNull]
    protected virtual TVisual UpdateVisual([NotNull] IEdge edge, [NotNull] IPaintContext renderContext, TVisual oldVisual)
    {
      // Returning a new visual means the previous one is discarded on each update unless a
      // subclass reuses it.
      return CreateVisual(edge, renderContext);
    }

    /// <summary>
    /// Determines the bounds of the edge's visualization.
    /// </summary>
    /// <remarks>
    /// The default implementation encloses the port locations and the bends
    /// and enlarges the result by 5 on each side.
    /// </remarks>
    /// <param name="edge">The edge to determine the bounds for.</param>
    /// <param name="canvasContext">The context for the calculation.</param>
    /// <returns>The bounds of the visualization.</returns>
    protected virtual RectD GetBounds(IEdge edge, ICanvasContext canvasContext)
    {
      // Starting from an empty rectangle, each added point grows the bounds to enclose it.
      RectD bounds = RectD.Empty;
      bounds += edge.SourcePort.Location;
      bounds += edge.TargetPort.Location;
      foreach (IBend b in edge.Bends)
      {
        bounds += b.Location;
      }
      // Enlarging by 5 on every side makes a straight horizontal edge from (0,0) to (100,0) yield
      // bounds from (-5,-5) to (105,5), so a zero-height edge still has area for clip tests.
      return bounds.Inflate(5d);
    }

    /// <summary>
    /// Determines whether the visualization of the edge is visible in the given clip.
    /// </summary>
    /// <param name="edge">The edge to test.</param>
    /// <param name="clip">The clip bounds.</param>
    /// <param name="canvasContext">The context for the test.</param>
    /// <returns><see langword="true" /> if the bounds intersect the clip.</returns>
    protected virtual bool IsVisible([NotNull] IEdge edge, RectD clip, [NotNull] ICanvasContext canvasContext)
    {
      // Visibility relies on GetBounds, so an override that returns tighter or wider bounds
      // changes culling as well.
      return GetBounds(edge, canvasContext).Intersects(clip);
    }

    /// <summary>
    /// This method allows the style to handle geometric events on itself.
    /// </summary>
    /// <remarks>
    /// The default implementation checks whether the the point <c>p</c> lies
    /// within <code>HitTestRadius</code> of the edge's polyline path.
    /// </remarks>
    /// <param name="edge">The edge to determine the bounds for.</param>
    /// <param name="p">The location to test.</param>
    /// <param name="canvasContext">The context for hit testing.</param>
    /// <returns>
    /// <see langword="true" /> if p is considered to identify a hit on
    /// the visualization of edge, <see langword="false" /> otherwise.
    /// </returns>
    /// <seealso cref="IEdgeStyle.Renderer"/>
    /// <seealso cref="IHitTestable"/>
    protected virtual bool IsHit([NotNull] IEdge edge, PointD p, [NotNull] ICanvasContext canvasContext)
    {
      // The polyline runs source port, then each bend in order, then target port; a point within
      // the context's hit radius of any segment counts as a hit.
      return p.IsNearPolyline(new BendEnumerator(edge.Bends, edge.SourcePort.Location, edge.TargetPort.Location), canvasContext.HitTestRadius);
    }

    /// <summary>
    /// This method allows the style to event on itself.
    /// </summary>
    /// <remarks>
    /// The default implementation checks whether the edge's polyline path
    /// intersects the box.
    /// </remarks>
    /// <param name="edge">The edge to determine selection performance for.</param>
    /// <param name="box">The box to test.</param>
    /// <param name="canvasContext">The context for hit-testing the box.</param>
    /// <returns>
    /// <see langword="true" /> if an object visualized by the style
    /// intersects the box.
    /// </returns>
    /// <seealso cref="IEdgeStyle.Renderer"/>
    /// <seealso cref="IBoxHitTester"/>
    protected virtual bool IsInBox([NotNull] IEdge edge, RectD box, [NotNull] ICanvasContext canvasContext)
    {
      // Uses the same source-bends-target polyline as IsHit but without any radius, so the box
      // must actually cross or contain the path.
      return box.IntersectsPolyline(new BendEnumerator(edge.Bends, edge.SourcePort.Location, edge.TargetPort.Location));
    }

    /// <summary>
    /// Should return an object if the style supports the <paramref name="type"/> as a context.
    /// </summary>
    /// <remarks>
    /// This implementation returns <see langword="null" /> if <code>type</code> is not supported. Otherwise, you should
    /// call this / base if falling back to this implementation if <code>style</code> doesn't really
    /// know how to handle the <code>type</code>.
    /// </remarks>
    /// <param name="edge">The item the style is attached to</param>
    /// <param name="type">The type to handle for the item</param>
    /// <returns>An implementation that provides the service or <see langword="null" /></returns>
    /// <seealso cref="ILookupSource"/>
    [CanBeNull]
    protected virtual object Lookup([NotNull] IEdge edge, Type type)
    {
      // Any requested type the adapter implements, such as IHitTestable or IPathMeasure, is
      // answered with the shared adapter; everything else yields null.
      if (type.IsInstanceOfType(renderer))
      {
        return renderer;
      }
      return null;
    }

    #region ICanvasObjectInstaller Members

    void ICanvasObjectInstaller<IEdge>.Install(ICanvasInstallContext context, IEdge item)
    {
      renderer.Install(context, item);
    }

    #endregion

    /// <summary>
    /// Default implementation of clone creates a shallow copy.
    /// </summary>
    /// <returns>a memberwise clone of this instance</returns>
    public virtual object Clone()
    {
      // MemberwiseClone copies the renderer field by reference, so a clone and its original share
      // one adapter and its bound edge and style.
      return MemberwiseClone();
    }

    protected virtual bool GetTangent([NotNull] IEdge edge, double ratio, out PointD p, out PointD tangent)
    {
      // Both tangent overloads rely on GetPath; an override that returns null makes them report
      // failure.
      GeometryPath path = GetPath(edge);
      if (path != null)
      {
        return path.GetTangent(ratio, out p, out tangent);
      }
      else
      {
        // When there is no path the outputs are still assigned: the origin and a unit tangent
        // along the x axis, with false returned.
        p = PointD.Origin;
        tangent = new PointD(1,0);
        return false;
      }
    }

    protected virtual bool GetTangent([NotNull] IEdge edge, int segmentIndex, double ratio, out PointD p, out PointD tangent)
    {
      GeometryPath path = GetPath(edge);
      if (path != null)
      {
        return path.GetTangent(segmentIndex, ratio, out p, out tangent);
      }
      else
      {
        p = PointD.Origin;
        tangent = new PointD(1, 0);
        return false;
      }
    }

    [CanBeNull]
    protected virtual GeometryPath GetPath([NotNull] IEdge edge)
    {
      // The path always starts at the source port and ends at the target port, so an edge without
      // bends yields a single straight segment.
      GeometryPath path = new GeometryPath();
      path.MoveTo(edge.SourcePort.Location);
      foreach (IBend b in edge.Bends)
      {
        path.LineTo(b.Location);
      }
      path.LineTo(edge.TargetPort.Location);
      return path;
    }

    protected virtual int GetSegmentCount([NotNull] IEdge edge)
    {
      GeometryPath path = GetPath(edge);
      // A null path counts as zero segments rather than failing.
      return path == null ? 0 : path.GetSegmentCount();
    }

    /// <summary>
    /// Helper method, that determines the anchor points at which the arrows of the edge will be drawn, given
    /// the edge's path.
    /// </summary>
    /// <remarks>This method is called by <see cref="AddArrowVisuals"/></remarks>
    /// <param name="path">The edge's path</param>
    /// <param name="arrow">The arrow</param>
    /// <param name="anchorPoint">the arrow's anchor point</param>
    /// <param name="arrowDirection">the arrow's draw direction</param>
    /// <returns>true, if the arrow was valid, false otherwise</returns>
    protected virtual bool GetTargetArrowAnchor(GeometryPath path, IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection)
    {
      // The target arrow uses the skipping variant of the offset search, while the source arrow
      // below uses the plain one; overrides change placement for that end only.
      return EdgePathFactory.FindPointAtOffsetSkipping(path, arrow, out anchorPoint, out arrowDirection);
    }

    /// <summary>
    /// Helper method, that determines the anchor points at which the arrows of the edge will be drawn, given
    /// the edge's path.
    /// </summary>
    /// <remarks>This method is called by <see cref="AddArrowVisuals"/></remarks>
    /// <param name="path">The edge's path</param>
    /// <param name="arrow">The arrow</param>
    /// <param name="anchorPoint">the arrow's anchor point</param>
    /// <param name="arrowDirection">the arrow's draw direction</param>
    /// <returns>true, if the arrow was valid, false otherwise</returns>
    protected virtual bool GetSourceArrowAnchor(GeometryPath path, IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection)
    {
      return EdgePathFactory.FindPointAtOffset(path, arrow, out anchorPoint, out arrowDirection);
    }

    /// <summary>
    /// Implements the cropping of the edge's path around the source and target arrows.
    /// 
    /// </summary><remarks>By default this delegates to the <see cref="IEdgePathCropper"/> of the source and target port,
    /// falling back to <see cref="EdgeCropper"/></remarks><param name="edge">The edge this path belongs to.</param><param name="sourceArrow">The source arrow that will be drawn at the edge's source</param><param name="targetArrow">The target arrow that will be drawn at the edge's target</param><param name="pathToCrop">The path to crop, and outputs the cropped path.</param>
    protected virtual void CropPath([NotNull] IEdge edge, [NotNull] IArrowStyle sourceArrow, [NotNull] IArrowStyle targetArrow, [NotNull] ref GeometryPath pathToCrop)
    {
      // A cropper registered on the source port takes precedence; otherwise the shared default
      // cropper is used.
      IEdgePathCropper sourceApc = (IEdgePathCropper)edge.SourcePort.Lookup(typeof(IEdgePathCropper)) ?? EdgeCropper.Instance;
      // The source end is cropped first and the result is passed by reference, so the target
      // cropper works on the already shortened path.
      sourceApc.CropEdgePath(edge, true, sourceArrow, ref pathToCrop);

      // The boolean argument marks which end is cropped: true for source, false for target.
      IEdgePathCropper targetApc = (IEdgePathCropper)edge.TargetPort.Lookup(typeof(IEdgePathCropper)) ?? EdgeCropper.Instance;
      targetApc.CropEdgePath(edge, false, targetArrow, ref pathToCrop);
    }

    /// <summary>
    /// Draws the source and target arrows of the edge
    /// </summary>
    /// <param name="context">The render context</param>
    /// <param name="container">The container to draw the arrows into</param>
    /// <param name="edge">The edge to draw the arrows for</param>
    /// <param name="edgePath">The edge's path</param>
    /// <param name="sourceArrow">The source arrow</param>
    /// <param name="targetArrow">The target arrow</param>
    protected virtual void AddArrowVisuals(IPaintContext context, [NotNull] CanvasLayer container, [NotNull] IEdge edge, [NotNull] GeometryPath edgePath, [NotNull] IArrowStyle sourceArrow, [NotNull] IArrowStyle targetArrow)
    {
      // The None arrow draws nothing and skips anchor computation.
      if (targetArrow != DefaultArrow.None)
      {
        PointD anchorPoint;
        PointD arrowDirection;
        // If no anchor can be found, for example on a path too short for the arrow, no arrow
        // visual is added.
        if (GetTargetArrowAnchor(edgePath, targetArrow, out anchorPoint, out arrowDirection))
        {
          IVisualCreator visualCreator = targetArrow.GetArrowVisualCreator(edge, false, anchorPoint, arrowDirection);
          Visual visual = visualCreator.CreateVisual(context);
          // Arrow creators may return null; such results are skipped rather than added to the
          // container.
          if (visual != null)
          {
            // The target arrow is added before the source arrow, so where both overlap the source
            // arrow lies on top.
            container.Children.Add(visual);
          }
        }
      }

      if (sourceArrow != DefaultArrow.None)
      {
        PointD anchorPoint;
        PointD arrowDirection;
        if (GetSourceArrowAnchor(edgePath, sourceArrow, out anchorPoint, out arrowDirection))
        {
          IVisualCreator visualCreator = sourceArrow.GetArrowVisualCreator(edge, true, anchorPoint, arrowDirection);
          Visual visual = visualCreator.CreateVisual(context);
          if (visual != null)
          {
            container.Children.Add(visual);
          }
        }
      }
    }
  }

  /// <summary>
  /// A reasonable default implementation of an <see cref="ILabelStyle"/>.
  /// </summary>
  public abstract class VisualLabelStyle<TVisual> : ILabelStyle where TVisual : Visual
  {
    /// <summary>
    /// This must create the visual representation for the given label.
    /// </summary>
    /// <param name="label">The label to create the visual for.</param>
    /// <param name="renderContext">The context for rendering.</param>
    /// <returns>The visual that represents the label.</returns>
    [CanBeNull]
    protected abstract TVisual CreateVisual([NotNull] ILabel label, [NotNull] IPaintContext renderContext);

    /// <summary>
    /// Override this method to provide a <see cref="SizeD" /> for the space
    /// the style occupies.
    /// </summary>
    /// <param name="label">The label this style is used on.</param>
    /// <returns>The preferred size for the visualization.</returns>
    protected abstract SizeD GetPreferredSize(ILabel label);

    #region Registrations

    private readonly ICanvasObjectInstaller<ILabel> renderer = new LabelVisualAdapter();

    /// <summary>
    /// Gets the renderer for this style.
    /// </summary>
    /// <value>
    /// Returns a dynamically instantiated <see cref="ILabelStyleRenderer"/>.
    /// </value>
    /// <remarks>
    /// Convenience implementations should not depend on this property
    /// but rather override the provided virtual methods which are called
    /// by this renderer.
    /// </remarks>
    public ILabelStyleRenderer Renderer
    {
      get { return (ILabelStyleRenderer)renderer; }
    }

    /// <summary>
    /// A reasonable Renderer implementation that calls the
    /// virtual methods of the surrounding <see cref="VisualLabelStyle{TVisual}"/>.
    /// </summary>
    private sealed class LabelVisualAdapter : ILabelStyleRenderer, ICanvasObjectInstaller<ILabel>, IVisualCreator, IBoundsProvider, IVisibilityTest, IHitTestable, IBoxHitTester, ILookupSource
    {
      #region Base instance

      /// <summary>
      /// As with the edge adapter, only the last bound label and style are kept; each Get... call
      /// below replaces them.
      /// </summary>
      private ILabel label;
      private VisualLabelStyle<TVisual> style;

      public IVisualCreator GetVisualCreator(ILabel item, ILabelStyle style)
      {
        // Rebinding happens on every accessor, so a returned service answers for the most recently
        // requested label.
        this.label = item;
        // The cast requires a VisualLabelStyle with the same TVisual; other styles throw
        // InvalidCastException.
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(ILabel item, ILabelStyle style)
      {
        this.label = item;
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public IVisibilityTest GetVisibilityTest(ILabel item, ILabelStyle style)
      {
        this.label = item;
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public IHitTestable GetHitTestable(ILabel item, ILabelStyle style)
      {
        this.label = item;
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public IBoxHitTester GetMarqueeTestable(ILabel item, ILabelStyle style)
      {
        this.label = item;
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public ILookupSource GetContext(ILabel item, ILabelStyle style)
      {
        this.label = item;
        this.style = (VisualLabelStyle<TVisual>)style;
        return this;
      }

      public SizeD GetPreferredSize(ILabel label, ILabelStyle style)
      {
        // Unlike the other accessors, this one does not rebind the stored label or style; it
        // forwards straight to the style it is given.
        return ((VisualLabelStyle<TVisual>)style).GetPreferredSize(label);
      }

      public void Install(ICanvasInstallContext context, ILabel item)
      {
        // Registration uses the shared label descriptor and does not depend on the currently bound
        // label.
        CanvasModelExtensions.Add(context, item, LabelStyleDescriptor.Instance);
      }

      #endregion

      #region IVisualCreator Members

      Visual IVisualCreator.CreateVisual(IPaintContext context)
      {
        return style.CreateVisual(label, context);
      }

      Visual IVisualCreator.UpdateVisual(IPaintContext context, Visual oldVisual)
      {
        // A null old visual or one of another type is replaced by a freshly created visual rather
        // than passed to UpdateVisual.
        if (oldVisual != null && oldVisual is TVisual)
        {
          return style.UpdateVisual(label, context, (TVisual)oldVisual);
        }
        else
        {
          return style.CreateVisual(label, context);
        }
      }

      #endregion

      #region IBoundsProvider Members

      RectD IBoundsProvider.GetBounds(ICanvasContext context)
      {
        return style.GetBounds(label, context);
      }

      #endregion

      #region IVisibilityTest Members

      bool IVisibilityTest.IsVisible(RectD clip, ICanvasContext context)
      {
        return style.IsVisible(label, clip, context);
      }

      #endregion

      #region IHitTestable Members

      bool IHitTestable.IsHit(PointD p, ICanvasContext context)
      {
        return style.IsHit(label, p, context);
      }

      #endregion

      #region IBoxHitTester Members

      bool IBoxHitTester.IsInBox(RectD box, ICanvasContext context)
      {
        return style.IsInBox(label, box, context);
      }

      #endregion

      #region ILookupSource Members

      object ILookupSource.Lookup(Type type)
      {
        return style.Lookup(label, type);
      }

      #endregion
    }

    #endregion

    /// <summary>
    /// Places the given visual in the label's layout.
    /// </summary>
    /// <param name="visual">The visual for the label.</param>
    /// <param name="layout">The layout of the label.</param>
    /// <param name="autoFlip">Whether the visual should be flipped automatically.</param>
    protected virtual void PlaceLabelVisual(UIElement visual, IOrientedAnchor layout, bool autoFlip)
    {
      // The visual is positioned via a transform derived from the oriented layout; autoFlip
      // decides whether upside-down layouts are flipped to stay readable.
      ShapeRenderUtil.ApplyBoundsTransform(visual, layout, autoFlip);
    }

    /// <summary>
    /// Updates the visual representation for the given label.
    /// </summary>
    /// <remarks>The default implementation creates a new visual.</remarks>
    /// <param name="label">The label to update the visual for.</param>
    /// <param name="renderContext">The context for rendering.</param>
    /// <param name="oldVisual">The visual that has been created previously.</param>
    /// <returns>The visual that represents the label.</returns>
    [CanBeNull]
    protected virtual TVisual UpdateVisual([NotNull] ILabel label, [NotNull] IPaintContext renderContext, TVisual oldVisual)
    {
      // Each update builds a new visual unless a subclass overrides this to reuse the old one.
      return CreateVisual(label, renderContext);
    }

    /// <summary>
    /// Determines the bounds of the label's layout.
    /// </summary>
    /// <param name="label">The label to determine the bounds for.</param>
    /// <param name="canvasContext">The context for the calculation.</param>
    /// <returns>The bounds of the visualization.</returns>
    protected virtual RectD GetBounds(ILabel label, ICanvasContext canvasContext)
    {
      // The bounds are the axis-aligned box around the label's oriented layout, so a rotated label
      // yields bounds larger than its own size.
      return OrientedRectangleExtensions.GetBounds(label.Layout);
    }

    /// <summary>
    /// Determines whether the visualization of the label is visible in the given clip.
    /// </summary>
    /// <param name="label">The label to test.</param>
    /// <param name="clip">The clip bounds.</param>
    /// <param name="canvasContext">The context for the test.</param>
    /// <returns><see langword="true" /> if the bounds intersect the clip.</returns>
    protected virtual bool IsVisible([NotNull] ILabel label, RectD clip, [NotNull] ICanvasContext canvasContext)
    {
      // Visibility follows GetBounds, so overriding the bounds also changes when the label is
      // culled.
      return GetBounds(label, canvasContext).Intersects(clip);
    }

    /// <summary>
    /// Determines whether the given location lies within the label's layout.
    /// </summary>
    /// <param name="label">The label to test.</param>
    /// <param name="p">The location to test.</param>
    /// <param name="canvasContext">The context for hit testing.</param>
    /// <returns><see langword="true" /> if p hits the label.</returns>
    protected virtual bool IsHit([NotNull] ILabel label, PointD p, [NotNull] ICanvasContext canvasContext)
    {
      // The hit radius widens the layout, so points just outside the rectangle still hit the
      // label.
      return OrientedRectangleExtensions.ContainsLocation(label.Layout, p, canvasContext.HitTestRadius);
    }

    /// <summary>
    /// Determines whether the label's layout intersects the given box.
    /// </summary>
    /// <param name="label">The label to test.</param>
    /// <param name="box">The box to test.</param>
    /// <param name="canvasContext">The context for hit-testing the box.</param>
    /// <returns><see langword="true" /> if the layout intersects the box.</returns>
    protected virtual bool IsInBox([NotNull] ILabel label, RectD box, [NotNull] ICanvasContext canvasContext)
    {
      // The box test applies the same hit radius as IsHit.
      return box.IntersectsOriented(label.Layout, canvasContext.HitTestRadius);
    }

    /// <summary>
    /// Should return an object if the style supports the <paramref name="type"/> as a context.
    /// </summary>
    /// <remarks>
    /// This implementation returns <see langword="null" /> if <code>type</code> is not supported. Otherwise, you should
    /// call this / base if falling back to this implementation if <code>style</code> doesn't really
    /// know how to handle the <code>type</code>.
    /// </remarks>
    /// <param name="label">The item the style is attached to</param>
    /// <param name="type">The type to handle for the item</param>
    /// <returns>An implementation that provides the service or <see langword="null" /></returns>
    /// <seealso cref="ILookupSource"/>
    [CanBeNull]
    protected virtual object Lookup([NotNull] ILabel label, Type type)
    {
      // Only types the label adapter implements are answered; overrides should fall back to this
      // for types they do not handle.
      if (type.IsInstanceOfType(renderer))
      {
        return renderer;
      }
      return null;
    }

    /// <summary>
    /// Implements interface <see cref="ICanvasObjectInstaller{T}"/>.
    /// </summary>
    /// <param name="context">The installing context</param>
    /// <param name="item">The item this instance is installed to</param>
    void ICanvasObjectInstaller<ILabel>.Install(ICanvasInstallContext context, ILabel item)
    {
      renderer.Install(context, item);
    }

    /// <summary>
    /// This is a default implementation that creates a shallow copy.
    /// </summary>
    /// <returns>a memberwise clone of this instance</returns>
    public virtual object Clone()
    {
      // MemberwiseClone copies the renderer field by reference, so a clone and its original share
      // one adapter and its bound label and style.
      return MemberwiseClone();
    }
  }
}
