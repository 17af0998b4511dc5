/*
 * Turns an arrow description (type, pen, brush, crop length, scale) into an immutable concrete
 * arrowhead. DefaultArrowFor picks either a NoneArrow or a FakeVisualArrow. A FakeVisualArrow is
 * built from a named DataTemplate in DataTemplates.ResourceLookup, with a measured length, a
 * visual anchor and template bounds set per type. The base class keeps the crop length as given
 * and stores the measured length already multiplied by the scale. A FakeVisualArrow is its own
 * visual creator and bounds provider: GetVisualCreator or GetBoundsProvider records the anchor and
 * direction, and CreateVisual, UpdateVisual and GetBounds then build one transform from those
 * values.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Support;
using Obfuscation = System.Reflection.ObfuscationAttribute;

namespace zaldaNia.Graph.Styles
{
  // MelbeTra disable VirtualMemberNeverOverridden.Global
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  abstract class DefaultArrow : IArrow
  {
    /// <summary>
    /// Returned unchanged by CropLength; unlike the measured length it is not multiplied by the
    /// scale.
    /// </summary>
    protected readonly double CONSTANT_CROP_LENGTH;
    /// <summary>
    /// Template length times scale, e.g. length 7 at scale 2 gives 14; this is what Length reports.
    /// </summary>
    protected readonly double MEASURED_LENGTH;
    /// <summary>
    /// Positive by the constructor check; used as the uniform factor in the visual transform and
    /// written back by the markup extension.
    /// </summary>
    protected readonly double SCALE;

    /// <summary>
    /// Builds a mutable Arrow with black pen and brush and returns its memoized concrete form; the
    /// static fields of Arrows are created this way, so each is one shared instance.
    /// </summary>
    public static IArrow Create(ArrowType type)
    {
      return new Arrow { Brush = Brushes.Black, Pen = zaldaNia.Controls.Pens.Black, Type = type }.GetConcrete();
    }

    /// <summary>
    /// The measured length grows with the pen. For a pen of thickness 2 the shift is 2/2·√2 ≈
    /// 1.414, so Default gets 5+2=7, Simple 2, Short 3+1=4, Diamond 9+2=11 and Triangle 5+1=6,
    /// while Circle stays at 3 and Cross at 0. A null pen counts as thickness 0, and type None
    /// returns a NoneArrow before any of this.
    /// </summary>
    public static DefaultArrow DefaultArrowFor(ArrowType type, Pen pen, Brush brush, double cropLength, double scale)
    {
      if (type == ArrowType.None)
        return new NoneArrow(0.0, cropLength);
      var penWidth = pen != null ? pen.Thickness : 0.0;
      // Simple, Short and Triangle use this shifted value for both length and anchor; Default and
      // Diamond use the full pen width.
      var parallelPenWidthShift = penWidth / 2.0 * System.Math.Sqrt(2);
      switch (type)
      {
        case ArrowType.Default:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Default"] as DataTemplate;
          return new FakeVisualArrow(pen, brush, cropLength, scale, resource, 5 + (int) Math.Floor(penWidth), new PointD(penWidth, 0),
            new RectD(0, -5, 10, 10), type);
        }
        case ArrowType.Simple:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Simple"] as DataTemplate;
          // Simple passes no brush, so its shape is drawn with the pen only and its fill is set to
          // null.
          return new FakeVisualArrow(pen, null, cropLength, scale, resource, (int) Math.Floor(penWidth), new PointD(parallelPenWidthShift, 0),
            new RectD(0, -5, 10, 10), type);
        }
        case ArrowType.Short:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Short"] as DataTemplate;
          return new FakeVisualArrow(pen, brush, cropLength, scale, resource, 3 + (int) Math.Floor(parallelPenWidthShift),
            new PointD(parallelPenWidthShift, 0), new RectD(0, -5, 5, 10), type);
        }
        case ArrowType.Diamond:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Diamond"] as DataTemplate;
          return new FakeVisualArrow(pen, brush, cropLength, scale, resource, 9 + (int) Math.Floor(penWidth),
            new PointD(penWidth, 0), new RectD(0, -3, 10, 6), type);
        }
        case ArrowType.None:
          return new NoneArrow(0.0, cropLength*scale);
        case ArrowType.Circle:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Circle"] as DataTemplate;
          // The anchor (0, -3) is not the origin, so this type always takes the PreTransform
          // branch of GetTransform.
          return new FakeVisualArrow(pen, brush, cropLength, scale, resource, 3, new PointD(0, -3),
            new RectD(0, 0, 6, 6), type);
        }
        case ArrowType.Cross:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Cross"] as DataTemplate;
          // Cross has no brush, zero length and the origin as anchor, so it adds nothing to the
          // measured length at any scale.
          return new FakeVisualArrow(pen, null, cropLength, scale, resource, 0, new PointD(0, 0), 
            new RectD(0, -5, 10, 10), type);
        }
        case ArrowType.Triangle:
        {
          var resource = DataTemplates.ResourceLookup["ArrowType.Triangle"] as DataTemplate;
          return new FakeVisualArrow(pen, brush, cropLength, scale, resource, 5 + (int)Math.Floor(parallelPenWidthShift), 
            new PointD(parallelPenWidthShift, 0), new RectD(0, -5, 10, 10), type);
        }
      }
      // Any type value not matched above falls back to the Default template and metrics.
      return new FakeVisualArrow(pen, brush, cropLength, scale, DataTemplates.ResourceLookup["ArrowType.Default"] as DataTemplate, 5 + (int)Math.Floor(penWidth), 
        new PointD(penWidth, 0), new RectD(0, -5, 10, 10), type);
    }


    protected DefaultArrow(double measuredLength, double length, double scale)
    {
      if (scale <= 0)
        throw new ArgumentOutOfRangeException("scale", "The scale must be positive.");
      CONSTANT_CROP_LENGTH = length;
      MEASURED_LENGTH = measuredLength*scale;
      SCALE = scale;
    }

    /// <summary>
    /// When this arrow is not concrete (e.g. in the <see cref="T:zaldaNia.Graph.Styles.Arrows" /> collection), this
    /// property describes the effect this arrowhead should cause for the connected edge.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public virtual double CropLength
    {
      get { return CONSTANT_CROP_LENGTH; }
    }

    /// <summary>
    /// When this arrow is not concrete (e.g. in the <see cref="T:zaldaNia.Graph.Styles.Arrows" /> collection), this
    /// property describes the length of visual representation of this arrowhead.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Length
    {
      get { return MEASURED_LENGTH; }
    }

    public abstract IArrowVisualCreator GetVisualCreator(IGraph graph, bool atSource, PointD anchor,
                                                                     PointD direction);

    public abstract IArrowBoundsProvider GetBoundsProvider(IGraph graph, bool atSource,
                                                               PointD anchor, PointD direction);


    [GraphML.SingletonSerialization(ContainerTypes = new[] { typeof(Arrows) })]
    internal sealed class FakeVisualArrow : DefaultArrow, IArrowVisualCreator, IArrowBoundsProvider, IMarkupExtensionProvider
    {
      private readonly Pen _pen;
      private readonly Brush _brush;
      // Anchor and direction from the latest GetVisualCreator or GetBoundsProvider call; they are
      // the only mutable state and feed every transform.
      private PointD _dir;
      private PointD _anchor;
      private readonly DataTemplate _template;
      private readonly PointD _visualAnchor;
      private readonly RectD _visualBounds;
      private readonly ArrowType _type;


      public FakeVisualArrow(Pen pen, Brush brush, double cropLength, double scale,
        DataTemplate template, int length, PointD visualAnchor, RectD visualBounds, ArrowType type)
        : base(length, cropLength, scale)
      {
        _pen = pen;
        _visualBounds = visualBounds;
        _type = type;
        _visualAnchor = visualAnchor;
        _brush = brush;
        _template = template;
      }

      // Records anchor and direction and returns this same instance, so the visual or bounds
      // computed next use these values until another call replaces them.
      public override IArrowVisualCreator GetVisualCreator(IGraph graph, bool atSource, PointD anchor,
                                                                PointD direction)
      {
        _dir = direction;
        _anchor = anchor;
        return this;
      }

      public override IArrowBoundsProvider GetBoundsProvider(IGraph graph, bool atSource,
                                                                  PointD anchor, PointD direction)
      {
        _dir = direction;
        _anchor = anchor;
        return this;
      }

      /// <summary>
      /// Creates the visual representation of this arrowhead.
      /// </summary>
      /// <param name="context">gives the context information of the arrowhead to be created.</param>
      /// <returns>a <code>Visual</code> instance representing the
      /// visual for this arrowhead.</returns>
      public Visual CreateVisual(IArrowContext context)
      {
        var result = CanvasControl.CreateContent(_template, PointD.Origin);
        if (result != null)
        {
          result.RenderTransform = new MatrixTransform { Matrix = (Matrix) GetTransform() };
          // Only Shape content gets the arrow's brush and pen; other visual types keep their
          // template look.
          if (result is Shape shape)
          {
            shape.Fill = _brush;
            ShapeHelper.SetPen(shape, _pen);
          }
        }
        return result;
      }
   
      private Matrix2D GetTransform()
      {
        // With scale 1 and direction (1,0) the linear part is (-1, 0, 0, -1): the template is
        // turned half round and moved to the anchor.
        var scale = SCALE;
        // Cross, and Default or Diamond with a null pen, have the origin as anchor and take the
        // plain branch; other anchors get the extra PreTransform step with a 90-degree rotation
        // value.
        if (_visualAnchor == PointD.Origin)
        {
          return new Matrix2D(scale * -_dir.X, scale * _dir.Y, -scale * _dir.Y, scale * -_dir.X, _anchor.X, _anchor.Y);
        }
        else
        {
          var rotmat = new Matrix2D(scale * -_dir.X, scale * _dir.Y, -scale * _dir.Y, scale * -_dir.X, _anchor.X, _anchor.Y);
          rotmat.PreTransform(_visualAnchor, Transformation.Value.Rotatated90);
          return rotmat;
        }
      }

      /// <summary>
      /// Updates a visual representation of this arrowhead.
      /// </summary>
      /// <param name="context">gives the context information of the arrowhead to be updated.</param>
      /// <param name="oldVisual">the visual to be updated. This might be null</param>
      /// <returns>a <code>Visual</code> instance representing
      /// an updated visual for this arrowhead.</returns>
      public Visual UpdateVisual(IArrowContext context, Visual oldVisual)
      {
        // An old visual that is not a FrameworkElement, including null, is replaced by a freshly
        // created one.
        var element = oldVisual as FrameworkElement;
        if (element != null)
        {
          if (element.RenderTransform is MatrixTransform transform)
          {
            // The existing transform object gets a new matrix, so the element keeps its content
            // and only moves; an element without a MatrixTransform is returned as is.
            var matrix = transform;
            matrix.Matrix = (Matrix) GetTransform();
            element.RenderTransform = matrix;
          }
        } else
          return CreateVisual(context);
        return element;
      }

      public RectD GetBounds(IGraphObjectHitTester context)
      {
        // The template's own box, e.g. (0,-5,10,10) for Default, is mapped through the same
        // matrix, so the bounds follow the last recorded anchor and direction.
        return _visualBounds.TransformR(GetTransform());
      }

      public bool CanProvideMarkupExtensionFor(IXmlNamespaceManager nsManager, object elementInstance)
      {
        return elementInstance is FakeVisualArrow;
      }

      public System.Windows.Markup.MarkupExtension ProvideMarkupExtensionFor(IXmlNamespaceManager nsManager, object elementInstance)
      {
        // IsFrozen is set so that reading the markup back yields the concrete arrow of an Arrow
        // with the same type, pen, brush, crop length and scale.
        return new Markup.Platform.ArrowExtension
        {
          Brush = _brush,
          CropLength = CropLength,
          Scale = SCALE,
          Type = _type,
          Pen = _pen,
          IsFrozen = true
        };
      }
    }
  }
}
