/*
 * An abstract edge style that builds a WPF visual for an edge and answers geometry queries
 * (bounds, visibility, hit, marquee, lasso, tangents, path) from the straight polyline through the
 * source port, the bends and the target port. Each style instance owns one renderer, and every
 * Get... call on it stores the edge and style in the renderer's fields and returns the renderer
 * itself, so the interface method called next works on that stored pair. Subclasses supply
 * CreateVisual and may override UpdateVisual and the geometry hooks. Arrow visuals live in a
 * nested group that CreateHighlights and UpdateHighlights add to, refresh in, or remove from a
 * caller's VisualGroup.
 */
using System;
using System.Windows.Media;
using zaldaNia.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.Input;
using zaldaNia.Styles;

namespace JalsaTroDemos.Showcase.WPF.Support
{
  public abstract class PathVisualCreator<TVisual> : IEdgeStyle, ICloneable where TVisual : Visual
  {
    protected PathVisualCreator()
    {
    }

    public IEdgeStyleRenderer Renderer => MyRenderer;

    // The renderer instance that is shared by all edges using this style.
    private readonly PathVisualCreatorRenderer MyRenderer = new PathVisualCreatorRenderer();

    /// <summary>
    /// Subclasses build the edge visual here; returning null is allowed.
    /// </summary>
    [CanBeNull]
    protected abstract TVisual CreateVisual([NotNull] IRenderContext context, [NotNull] IEdge edge);

    /// <summary>
    /// By default the old visual is discarded and a new one is built, so subclasses that can reuse
    /// oldVisual should override this.
    /// </summary>
    [CanBeNull]
    protected virtual TVisual UpdateVisual([NotNull] IRenderContext context, [NotNull] TVisual oldVisual, [NotNull] IEdge edge)
    {
      return CreateVisual(context, edge);
    }

    /// <summary>
    /// Gets the bounds of the edge from its port locations and bends.
    /// </summary>
    protected virtual RectD GetBounds([NotNull] ICanvasContext context, [NotNull] IEdge edge)
    {
      //calculates the bounds of the points of the edge
      var boundsProvider = RectD.Empty;
      // Each added point grows the rectangle to include it, e.g. source (0,0) and target (100,50)
      // with no bends give the rectangle from (0,0) to (100,50).
      boundsProvider += edge.SourcePort.GetLocation();
      boundsProvider += edge.TargetPort.GetLocation();
      foreach (var bend in edge.Bends) 
      {
        boundsProvider += bend.Location.ToPointD();
      }
      // The margin of 5 keeps strokes and arrow heads that reach slightly past the point polyline
      // inside the reported bounds.
      return boundsProvider.GetEnlarged(5);
    }

    /// <summary>
    /// Determines whether the edge is visible in the given area for the given context.
    /// </summary>
    protected virtual bool IsVisible([NotNull] ICanvasContext context, RectD rectangle, [NotNull] IEdge edge)
    {
      // Visibility relies on GetBounds, so overriding GetBounds also changes which edges are
      // culled.
      return GetBounds(context, edge).Intersects(rectangle);
    }

    /// <summary>
    /// Determines whether the edge path is hit at the given location using the given context.
    /// </summary>
    protected virtual bool IsHit([NotNull] IInputModeContext context, PointD location, [NotNull] IEdge edge)
    {
      // The polyline runs source location, bends, target location; the context's hit test radius
      // is the tolerance around it.
      return location.HitsPolyline(new BendsSegmentEnumerable(edge.Bends, edge.SourcePort.GetLocation(), edge.TargetPort.GetLocation()), context.HitTestRadius);
    }

    /// <summary>
    /// Determines whether the edge path intersects a given rectangular area using the given context.
    /// </summary>
    protected virtual bool IsInBox([NotNull] IInputModeContext context, RectD rectangle, [NotNull] IEdge edge)
    {
      // True if the rectangle touches any segment of the same polyline; unlike IsHit, no hit test
      // radius is applied.
      return rectangle.IntersectsPath(new BendsSegmentEnumerable(edge.Bends, edge.SourcePort.GetLocation(), edge.TargetPort.GetLocation()));
    }

    /// <summary>
    /// Determines whether the edge path lies within or crosses the given path using the given context.
    /// </summary>
    protected virtual bool IsInPath([NotNull] IInputModeContext context, [NotNull] GeneralPath path, [NotNull] IEdge edge)
    {
      var segmentEnumerable = (new BendsSegmentEnumerable(edge.Bends, edge.SourcePort.GetLocation(), edge.TargetPort.GetLocation()));
      // Despite its name this holds the previous point; it is null on the first pass, so segment
      // checks start with the second point.
      IPoint prevSegment = null;
      
      using (var enumeration = segmentEnumerable.GetEnumerator())
      {
        while (enumeration.MoveNext())
        {
          var newSegment = enumeration.Current;
          // A single point inside or near the lasso path is enough.
          if (path.Intersects(newSegment.ToPointD(), context.HitTestRadius))
          {
            return true;
          }

          // A finite distance from the segment between the previous and current point to the path
          // is treated as the segment crossing it; positive infinity means no contact.
          if (prevSegment != null && !double.IsPositiveInfinity(path.DistanceTo(prevSegment.ToPointD(), newSegment.ToPointD(), context.HitTestRadius)))
          {
            return true;
          }
          prevSegment = newSegment;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the renderer if it is an instance of the given type.
    /// </summary>
    [CanBeNull]
    protected virtual object Lookup([NotNull] IEdge edge, [NotNull] Type type)
    {
      // Only the renderer type is answered here; the renderer's own ILookup adds ILassoTestable
      // for every other miss.
      if(type.IsInstanceOfType(MyRenderer)) {
        return MyRenderer;
      }
      return null;
    }

    public virtual object Clone()
    {
      // MemberwiseClone is a shallow copy, so a clone shares the same renderer instance as its
      // source.
      return MemberwiseClone();
    }

    [CanBeNull]
    protected virtual PointWithTangent? GetTangent([NotNull] IEdge edge, double distance)
    {
      // Null from an overridden CreatePath yields null instead of a tangent.
      GeneralPath path = CreatePath(edge);
      return path?.GetPointAt(distance);
    }

    [CanBeNull]
    protected virtual PointWithTangent? GetTangent([NotNull] IEdge edge, int segmentIndex, double offset)
    {
      GeneralPath path = CreatePath(edge);
      // Looks up a point by segment index and a ratio offset within that segment.
      return path != null ? path.GetRatioPointAt(segmentIndex, offset) : null;
    }

    [CanBeNull]
    protected virtual GeneralPath CreatePath([NotNull] IEdge edge)
    {
      // Capacity is one MoveTo, one LineTo per bend and a final LineTo, e.g. two bends give room
      // for four entries.
      GeneralPath result = new GeneralPath(edge.Bends.Count + 2);
      result.MoveTo(edge.SourcePort.GetLocation());
      foreach (var bend in edge.Bends)
      {
        result.LineTo(bend.Location);
      }
      result.LineTo(edge.TargetPort.GetLocation());

      return result;
    }

    protected virtual int GetPathPointCount([NotNull] IEdge edge)
    {
      GeneralPath edgePath = CreatePath(edge);
      // Returns the path's segment count despite the method name, and 0 when an override of
      // CreatePath returns null.
      return edgePath != null ? edgePath.GetSegmentCount() : 0;
    }

    [CanBeNull]
    protected virtual PointWithTangent? GetTargetArrowAnchor([NotNull] GeneralPath path, [NotNull] IArrow arrow)
    {
      PointD location;
      PointD tangent;
      // The cropper reports where the target arrow sits and its direction; false means no anchor,
      // and the caller then draws no target arrow.
      if (ArrowPathCropper.GetEndPoint(path, arrow, out location, out tangent)) 
      {
        return new PointWithTangent(location, tangent);
      }
      return null;
    }

    [CanBeNull]
    protected virtual PointWithTangent? GetSourceArrowAnchor([NotNull] GeneralPath path, [NotNull] IArrow arrow)
    {
      PointD location;
      PointD tangent;
      if (ArrowPathCropper.GetStartPoint(path, arrow, out location, out tangent)) 
      {
        return new PointWithTangent(location, tangent);
      }
      return null;
    }

    [CanBeNull]
    protected virtual GeneralPath GetPath([NotNull] IEdge edge, [NotNull] IArrow sourceArrow, [NotNull] IArrow targetArrow, [NotNull] GeneralPath path)
    {
      // let the ports crop the path according to the arrows
      IPathVisualCreator pathVisualCreator = edge.SourcePort.Lookup(typeof(IPathVisualCreator)) as IPathVisualCreator ?? VoidPathVisualCreator.Instance; // default implementation for custom ports
      // The source end is cropped first, then the target end on the already cropped path; ports
      // without their own cropper fall back to VoidPathVisualCreator.Instance.
      path = pathVisualCreator.CropPath(edge, true, sourceArrow, path);
      pathVisualCreator = edge.TargetPort.Lookup(typeof(IPathVisualCreator)) as IPathVisualCreator ?? VoidPathVisualCreator.Instance; // default implementation for custom ports
      path = pathVisualCreator.CropPath(edge, false, targetArrow, path);

      return path;
    }

    protected virtual void CreateHighlights([NotNull] IRenderContext context, [NotNull] VisualGroup group, [NotNull] IEdge edge, [NotNull] GeneralPath edgePath, [NotNull] IArrow sourceArrow, [NotNull] IArrow targetArrow)
    {
      // The group's arrow setters add only non-null visuals as children, so the group is attached
      // only if at least one arrow produced a visual.
      PathVisualCreatorGroup pathVisualCreatorGroup = new PathVisualCreatorGroup();
      pathVisualCreatorGroup.SourceArrowVisual = CreateArrowVisual(context, edge, edgePath, sourceArrow, true);
      pathVisualCreatorGroup.TargetArrowVisual = CreateArrowVisual(context, edge, edgePath, targetArrow, false);

      if (pathVisualCreatorGroup.Children.Count != 0)
        group.Children.Add(pathVisualCreatorGroup);
    }

    private PointWithTangent? GetArrowAnchor(GeneralPath path, IArrow arrow, bool atSourcePort)
    {
      return !atSourcePort ? GetTargetArrowAnchor(path, arrow) : GetSourceArrowAnchor(path, arrow);
    }

    private Visual CreateArrowVisual(IRenderContext context, IEdge edge, GeneralPath edgePath, IArrow arrow, bool atSourcePort)
    {
      PointWithTangent? vectorWithTangent = GetArrowAnchor(edgePath, arrow, atSourcePort);

      // Both the None arrow and a missing anchor leave that arrow slot empty.
      if (ReferenceEquals(arrow, Arrows.None))
        return null;
      if (!vectorWithTangent.HasValue)
        return null;

      // The arrow's visual creator is placed at the anchor point and turned along the anchor's
      // tangent.
      return arrow
        .GetVisualCreator(edge, atSourcePort, vectorWithTangent.Value.Point,
          vectorWithTangent.Value.GetTangent()).CreateVisual(context);
    }

    protected virtual void UpdateHighlights([NotNull] IRenderContext context, [NotNull] VisualGroup group, [NotNull] IEdge edge, [NotNull] GeneralPath edgePath, [NotNull] IArrow sourceArrow, [NotNull] IArrow targetArrow)
    {
      // The first PathVisualCreatorGroup among the children is reused; if none exists, the
      // highlights are built from scratch below.
      PathVisualCreatorGroup pathVisualCreatorGroup = null;

      foreach (Visual child in group.Children)
      {
        pathVisualCreatorGroup = child as PathVisualCreatorGroup;
        if (pathVisualCreatorGroup != null)
          break;
      }
      if (pathVisualCreatorGroup != null)
      {
        // Each setter removes the previous arrow visual before adding the new one, so a null
        // result removes that arrow.
        pathVisualCreatorGroup.SourceArrowVisual = UpdateArrowVisual(context, edge, edgePath, sourceArrow, pathVisualCreatorGroup.SourceArrowVisual, true);
        pathVisualCreatorGroup.TargetArrowVisual = UpdateArrowVisual(context, edge, edgePath, targetArrow, pathVisualCreatorGroup.TargetArrowVisual, false);

        //children have been removed
        if (pathVisualCreatorGroup.Children.Count == 0)
          group.Children.Remove(pathVisualCreatorGroup);
      }
      else
        CreateHighlights(context, group, edge, edgePath, sourceArrow, targetArrow);
    }

    private Visual UpdateArrowVisual(IRenderContext context, IEdge edge, GeneralPath edgePath, IArrow arrow, Visual oldVisual, bool atSourcePort)
    {
      PointWithTangent? vectorWithTangent = GetArrowAnchor(edgePath, arrow, atSourcePort);

      if (ReferenceEquals(arrow, Arrows.None))
        return null;
      if (!vectorWithTangent.HasValue)
        return null;

      IVisualCreator visualCreator = arrow.GetVisualCreator(edge, atSourcePort, vectorWithTangent.Value.Point, vectorWithTangent.Value.GetTangent());
      // An existing arrow visual is passed to UpdateVisual so it can be reused; a new one is
      // created only when the slot was empty.
      return oldVisual == null ? visualCreator.CreateVisual(context) : visualCreator.UpdateVisual(context, oldVisual);
    }

    /// <summary>
    /// Every Get... method overwrites the stored edge and style and returns this same object, so
    /// the returned interface must be used before another Get... call for a different edge on the
    /// same renderer.
    /// </summary>
    private sealed class PathVisualCreatorRenderer : IEdgeStyleRenderer, IVisualCreator, IBoundsProvider, IVisibilityTestable, IHitTestable, IMarqueeTestable, ILassoTestable, ILookup, IPathGeometry
    {
      private IEdge _edge;

      private PathVisualCreator<TVisual> _pathVisualCreator;

      public IVisualCreator GetVisualCreator(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        // The cast throws InvalidCastException if the style is not a PathVisualCreator of the same
        // visual type.
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public IHitTestable GetHitTestable(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public IMarqueeTestable GetMarqueeTestable(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public ILookup GetContext(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      public IPathGeometry GetPathGeometry(IEdge edge, IEdgeStyle edgeStyle)
      {
        _edge = edge;
        _pathVisualCreator = (PathVisualCreator<TVisual>)edgeStyle;
        return this;
      }

      Visual IVisualCreator.CreateVisual(IRenderContext context)
      {
        return _pathVisualCreator.CreateVisual(context, _edge);
      }

      Visual IVisualCreator.UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        // An old visual of another type, or null, is not handed to UpdateVisual; a fresh visual is
        // created instead.
        return oldVisual is TVisual visual ? _pathVisualCreator.UpdateVisual(context, visual, _edge) : _pathVisualCreator.CreateVisual(context, _edge);
      }

      RectD IBoundsProvider.GetBounds(ICanvasContext context)
      {
        return _pathVisualCreator.GetBounds(context, _edge);
      }

      bool IVisibilityTestable.IsVisible(ICanvasContext context, RectD rectangle)
      {
        return _pathVisualCreator.IsVisible(context, rectangle, _edge);
      }

      bool IHitTestable.IsHit(IInputModeContext context, PointD location)
      {
        return _pathVisualCreator.IsHit(context, location, _edge);
      }

      bool IMarqueeTestable.IsInBox(IInputModeContext context, RectD rectangle)
      {
        return _pathVisualCreator.IsInBox(context, rectangle, _edge);
      }

      bool ILassoTestable.IsInPath(IInputModeContext context, GeneralPath path)
      {
        return _pathVisualCreator.IsInPath(context, path, _edge);
      }

      object ILookup.Lookup(Type type)
      {
        // The style's Lookup is asked first; only when it returns null is the renderer itself
        // offered as ILassoTestable.
        object instance = _pathVisualCreator.Lookup(_edge, type);
        if (instance == null)
        {
          if(type == typeof(ILassoTestable))
          {
            return this;
          }
        }
        return instance;
      }

      PointWithTangent? IPathGeometry.GetTangent(double distance)
      {
        return _pathVisualCreator.GetTangent(_edge, distance);
      }

      PointWithTangent? IPathGeometry.GetTangent(int segmentIndex, double offset)
      {
        return _pathVisualCreator.GetTangent(_edge, segmentIndex, offset);
      }

      int IPathGeometry.GetPathPointCount()
      {
        return _pathVisualCreator.GetPathPointCount(_edge);
      }

      GeneralPath IPathGeometry.CreatePath()
      {
        return _pathVisualCreator.CreatePath(_edge);
      }
    }

    /// <summary>
    /// Holds at most the two arrow visuals as children and keeps them in step with its two
    /// properties.
    /// </summary>
    private sealed class PathVisualCreatorGroup : VisualGroup
    {
      private Visual _sourceArrowVisual;
      private Visual _targetArrowVisual;

      public Visual SourceArrowVisual
      {
        get
        {
          return _sourceArrowVisual;
        }
        set
        {
          // Setting a property removes the current child before adding the new value, so assigning
          // the same visual again removes it and adds it back.
          if (_sourceArrowVisual != null)
          {
            Children.Remove(_sourceArrowVisual);
          }
          _sourceArrowVisual = value;
          if (_sourceArrowVisual != null)
          {
            Children.Add(_sourceArrowVisual);
          }
        }
      }

      public Visual TargetArrowVisual
      {
        get
        {
          return _targetArrowVisual;
        }
        set
        {
          if (_targetArrowVisual != null)
          {
            Children.Remove(_targetArrowVisual);
          }
          _targetArrowVisual = value;
          if (_targetArrowVisual != null)
          {
            Children.Add(_targetArrowVisual);
          }
        }
      }
    }
  }
}
