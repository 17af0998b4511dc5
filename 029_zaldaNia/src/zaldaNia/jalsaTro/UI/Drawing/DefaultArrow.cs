using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Provides <see cref="IArrowStyle"/> implementations for various built-in <see cref="ArrowType"/>s.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false,Exclude = true, ApplyToMembers = false)]
  public abstract class DefaultArrow: IArrowStyle
  {
    #region static members

     /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.None"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle None =  new SingletonArrow(0.0, 0.0);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Simple"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Simple = Create(ArrowType.Simple);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Default"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Default = Create(ArrowType.Default);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Short"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Short = Create(ArrowType.Short);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Diamond"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Diamond = Create(ArrowType.Diamond);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Cross"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Cross = Create(ArrowType.Cross);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Circle"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Circle = Create(ArrowType.Circle);

    /// <summary>
    /// Represents an arrow of type <see cref="ArrowType.Triangle"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public static readonly IArrowStyle Triangle = Create(ArrowType.Triangle);

    /// <summary>
    /// Returns an <see cref="IArrowStyle"/> that produces an arrow of
    /// one of the predefined <see cref="ArrowType">ArrowTypes</see> painted with the given color.
    /// </summary>
    /// <param name="arrowType">A value from the <see cref="ArrowType"/> enumeration.</param>
    /// <param name="color">The <see cref="Color"/> to paint the arrow with.</param>
    /// <returns>An arrow of shape <paramref name="arrowType"/> painted in color <paramref name="color"/>.</returns>
    public static DefaultArrow Create(ArrowType arrowType, Color color)
    {
      // Freezing makes the brush immutable, so one instance can be shared by every arrow visual
      // this style creates and used from other threads.
      SolidColorBrush brush = new SolidColorBrush(color);
      brush.Freeze();
      // The outline is always 1 unit wide before scaling, and it uses the same color as the fill.
      var pen = new Pen(brush, 1d);
      pen.Freeze();
      // Crop length 0 and scale 1, so the edge is not shortened and the template is drawn at its
      // own size.
      return Create(arrowType, pen, brush, 0, 1);
    }

    /// <summary>
    /// Returns an <see cref="IArrowStyle"/> that produces an
    /// uniformly scaled version of an arrow of
    /// one of the predefined <see cref="ArrowType">ArrowTypes</see> painted with the given color.
    /// </summary>
    /// <param name="arrowType">A value from the <see cref="ArrowType"/> enumeration.</param>
    /// <param name="color">The <see cref="Color"/> to paint the arrow with.</param>
    /// <param name="scale">The scale factor to apply.</param>
    /// <returns>An arrow of shape <paramref name="arrowType"/> painted in color <paramref name="color"/>.</returns>
    public static DefaultArrow Create(ArrowType arrowType, Color color, double scale)
    {
      SolidColorBrush brush = new SolidColorBrush(color);
      brush.Freeze();
      var pen = new Pen(brush, 1d);
      pen.Freeze();
      // Same as the overload above, but with a caller-chosen scale; a scale of 0 or less throws in
      // the constructor.
      return Create(arrowType, pen, brush, 0, scale);
    }

    /// <summary>
    /// Returns an <see cref="IArrowStyle"/> that produces an arrow of
    /// one of the predefined <see cref="ArrowType">ArrowTypes</see> painted with the black color.
    /// </summary>
    public static DefaultArrow Create(ArrowType arrowType)
    {
      return Create(arrowType, Pens.Black, Brushes.Black, 0);
    }

    /// <summary>
    /// Returns an <see cref="IArrowStyle"/> that produces an arrow of
    /// one of the predefined <see cref="ArrowType">ArrowTypes</see> rendered with
    /// the given <paramref name="pen"/> and <paramref name="brush"/>.
    /// The edge will be cropped by the given crop length.
    /// </summary>
    public static DefaultArrow Create(ArrowType arrowType, Pen pen, Brush brush, double cropLength)
    {
      return Create(arrowType, pen, brush, cropLength, 1.0);
    }

    /// <summary>
    /// Returns an <see cref="IArrowStyle"/> that produces an arrow of
    /// one of the predefined <see cref="ArrowType">ArrowTypes</see> rendered with
    /// the given <paramref name="pen"/> and <paramref name="brush"/>.
    /// The edge will be cropped by the given crop length.
    /// </summary>
    public static DefaultArrow Create(ArrowType arrowType, Pen pen, Brush brush, double cropLength, double scale)
    {
      // None draws nothing and reserves no length, but it still carries the requested crop length.
      if (arrowType == ArrowType.None)
      {
        return new SingletonArrow(0.0d, cropLength);
      }
      else if (arrowType == ArrowType.Short)
      {
        // Arguments after the template are the arrow length reported through Length, an offset
        // applied in local template coordinates, and the bounds in unscaled local coordinates
        // before rotation and scaling.
        return new TemplateArrow(pen,
           brush,
           cropLength,
           scale,
           Resources.GetResourceDictionary()["ArrowType.Short"] as DataTemplate,
           3,
           PointD.Origin,
           new RectD(0, -5, 5, 10),
           arrowType);
      }
      else if (arrowType == ArrowType.Circle)
      {
        // The circle bounds start at y 0; the (0, -3) offset moves the 6-unit box to span y -3 to
        // 3, so it sits centered on the edge line.
        return new TemplateArrow(
                  pen,
                  brush,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Circle"] as DataTemplate,
                  3,
                  new PointD(0, -3),
                  new RectD(0, 0, 6, 6),
                  arrowType);
      }
      else if (arrowType == ArrowType.Diamond)
      {
        return new TemplateArrow(
                  pen,
                  brush,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Diamond"] as DataTemplate,
                  10,
                  PointD.Origin,
                  new RectD(0, -3, 10, 6),
                  arrowType);
      }
      else if (arrowType == ArrowType.Cross)
      {
        // Cross and Simple get no brush, so they are only stroked, and their length is 0.
        return new TemplateArrow(
                  pen,
                  null,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Cross"] as DataTemplate,
                  0,
                  PointD.Origin,
                  new RectD(0, -5, 10, 10),
                  arrowType);
      }
      else if (arrowType == ArrowType.Simple)
      {
        return new TemplateArrow(
                  pen,
                  null,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Simple"] as DataTemplate,
                  0,
                  PointD.Origin,
                  new RectD(0, -5, 10, 10),
                  arrowType);
      }
      else if (arrowType == ArrowType.Triangle)
      {
        return new TemplateArrow(
                  pen,
                  brush,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Triangle"] as DataTemplate,
                  5,
                  PointD.Origin,
                  new RectD(0, -5, 10, 10),
                  arrowType);
      }
      else
      {
        //arrowType == ArrowType.Default
        return new TemplateArrow(
                  pen,
                  brush,
                  cropLength,
                  scale,
                  Resources.GetResourceDictionary()["ArrowType.Default"] as DataTemplate,
                  5,
                  PointD.Origin,
                  new RectD(0, -5, 10, 10),
                  arrowType);
      }
    }
    #endregion

    /// <summary>
    /// Creates a new arrow.
    /// </summary>
    /// <param name="length">The initial length of the arrow.</param>
    /// <param name="cropLength">The initial crop length of this arrow.</param>
    /// <param name="scale">The scale factor to apply.</param>
    protected DefaultArrow(double length, double cropLength, double scale)
    {
      // Scale must be strictly positive; zero and negative values are rejected here, before any
      // field is set.
      if (scale <= 0)
      {
        throw new ArgumentOutOfRangeException("scale", "The scale must be positive.");
      }
      this.cropLength = cropLength;
      this.length = length;
      this.scale = scale;
    }

    /// <summary>
    /// Implementation of <see cref="IArrowStyle.CropLength"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public virtual double CropLength
    {
      get { return cropLength; }
    }

    /// <summary>
    /// Implementation of <see cref="IArrowStyle.Length"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false,Exclude = true)]
    public double Length
    {
      get { return length; }
    }

      #region hide IVisualCreator and IBoundsProvider

    protected readonly double cropLength;
    protected readonly double length;
    protected readonly double scale;

    /// <summary>
    /// Implementation of <see cref="IArrowStyle.GetVisualCreator"/>
    /// </summary>
    public abstract IVisualCreator GetVisualCreator(IEdge edge, bool atSource, PointD anchor,
                                  PointD direction);

    /// <summary>
    /// Implementation of <see cref="IArrowStyle.GetBoundsProvider"/>
    /// </summary>
    public abstract IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor,
                                  PointD direction);

      #endregion



    #region Nested type: DefaultArrow

    [SingletonSerialization( ContainerTypes = new[] { typeof( DefaultArrow ) } )]
    internal sealed class TemplateArrow : DefaultArrow, IVisualCreator, IBoundsProvider, IMarkupProvider
    {
        #region constructor

        public TemplateArrow(Pen pen,
            Brush brush,
            double cropLength,
            double scale,
            DataTemplate template,
            int length,
            PointD boundsOffset,
            RectD unscaledBounds,
            ArrowType arrowType) : base(length, cropLength, scale)
            {
                this.arrowType = arrowType;
                this.pen = pen;
                this.unscaledBounds = unscaledBounds;
                this.boundsOffset = boundsOffset;
                this.brush = brush;
                this.template = template;
            }

        #endregion

        private readonly Pen pen;
        private readonly Brush brush;
        private PointD anchor;
        private PointD direction;
        private readonly DataTemplate template;
        private readonly PointD boundsOffset;
        private readonly RectD unscaledBounds;
        private readonly ArrowType arrowType;

      

    #region Overrides of DefaultArrow

        /// <summary>
        /// Implementation of <see cref="IArrowStyle.GetVisualCreator"/>
        /// </summary>
        public override IVisualCreator GetVisualCreator(IEdge edge, bool atSource, PointD anchor,
                                      PointD direction)
        {
            // The shared instance stores the anchor and direction and returns itself, so the
            // created visual reflects the most recent call. CreateVisual or GetBounds must follow
            // this call before another edge asks for the same style.
            this.anchor = anchor;
            this.direction = direction;
            return this;
        }

        /// <summary>
        /// Implementation of <see cref="IArrowStyle.GetBoundsProvider"/>
        /// </summary>
        public override IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor,
                                      PointD direction)
        {
            this.anchor = anchor;
            this.direction = direction;
            return this;
        }

    #endregion

        #region Implementation of IVisualCreator

        /// <summary>
        /// Method implementation providing the visual defined by the template if defined.
        /// </summary>
        public Visual CreateVisual(IPaintContext ctx)
        {
            // The template is instantiated at the origin; all placement, rotation and scaling
            // comes from the RenderTransform.
            FrameworkElement element = CanvasControl.CreateTemplateElement(this.template, PointD.Origin);
            if (element != null)
            {
                element.RenderTransform = new MatrixTransform { Matrix = (Matrix)createArrowTransform() };
                Shape shape = element as Shape;
                // Only Shape elements get this arrow's brush and pen; other elements keep the
                // colors defined in their template.
                if (shape != null)
                {
                    shape.Fill = this.brush;
                    WindowsExtensions.ApplyPen(shape, pen);
                }
            }
            return element;
        }

        #region helper function of createArrowTransform

        private Matrix2D createArrowTransform()
        {
            // Rotation and uniform scale are built from the direction and moved to the anchor.
            // Direction should be unit length, otherwise its length multiplies the scale. Example:
            // direction (1, 0) with scale 2 gives m11 = -2, m22 = -2, and both off-diagonal
            // entries 0.
            double verticalScale = scale;
            if (boundsOffset == PointD.Origin)
            {
                return new Matrix2D(
                        verticalScale * (-direction.X),
                        verticalScale * (direction.Y),
                        -verticalScale * (direction.Y),
                        verticalScale * (-direction.X),
                        anchor.X,
                        anchor.Y);
            }
            else
            {
                Matrix2D m = new Matrix2D(
                        verticalScale * (-direction.X),
                        verticalScale * (direction.Y),
                        verticalScale * (-direction.Y),
                        verticalScale * (-direction.X),
                        anchor.X, anchor.Y);
                // Prepending applies the offset in local, unscaled template coordinates before
                // rotation, so it turns with the arrow.
                m.Translate(boundsOffset, InsertMode.Prepend);
                return m;
            }
        }
    
        #endregion

        /// <summary>
        /// Method implementation updating the visual defined by <see cref="IVisualCreator.UpdateVisual"/>.
        /// </summary>
        public Visual UpdateVisual(IPaintContext ctx, Visual old)
        {
            FrameworkElement element = old as FrameworkElement;
            if (element != null)
            {
                // Only the matrix is refreshed. Pen and brush are fixed for this instance and were
                // applied when the visual was created. A transform of any other kind is left
                // untouched.
                if (element.RenderTransform is MatrixTransform)
                {
                    MatrixTransform transform = (MatrixTransform)element.RenderTransform;
                    transform.Matrix = (Matrix)createArrowTransform();
                    element.RenderTransform = transform;
                }
                return element;
            }
            // Anything that is not a FrameworkElement is replaced by a new visual.
            return CreateVisual(ctx);
        }

    #endregion

        #region Implementation of IBoundsProvider

        /// <summary>
        /// Returns a <see cref="RectD"/> containing this shape's bounding box.
        /// </summary>
        /// <param name="ctx">The context to calculate the bounds for. May be null.</param>
        public RectD GetBounds(ICanvasContext ctx)
        {
            // Uses the same transform as the visual, including the offset, so the bounds follow
            // the drawn arrow.
            return unscaledBounds.TransformBounds(createArrowTransform());
        }
        #endregion

        #region Methods on behalf of interface IMarkupProvider

        /// <summary>
        /// Returns a markup extension that describes this arrow.
        /// </summary>
        public MarkupExtension ProvideExtension(ITypeDescriptorContext descriptorContext)
        {
            // Serialization writes the arrow as its type, pen, brush, scale and crop length, not
            // as the template.
            return new ArrowExtension(arrowType, pen, brush, scale, cropLength);
        }
        #endregion 
    } 

    #endregion
  }
}
