using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// A <see cref="INodeStyle"/> implementation that displays nodes with a shadow.
  /// </summary>
  /// <remarks>
  /// You can use this class to add a shadow to an arbitrary <see cref="INodeStyle"/>.
  /// </remarks>
  [ContentProperty("Wrapped")]
  [Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
  public class ShadowNodeStyleDecorator : INodeStyle {
    /// <summary>
    /// The <see cref="INodeStyle"/> style implementation this instance uses for actual rendering.
    /// </summary>
    /// <remarks>
    /// This style implemenation is decorated with a shadow.
    /// </remarks>
    private INodeStyle @wrapped;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadowNodeStyleDecorator"/> type.
    /// </summary>
    public ShadowNodeStyleDecorator() : this(new ShapeNodeStyle()) {}


    /// <summary>
    /// One renderer per decorator instance; a memberwise Clone shares this renderer with the
    /// original.
    /// </summary>
    private readonly ShadowRenderer renderer = new ShadowRenderer();

    /// <summary>
    /// Creates a new instance that decorates another <see cref="INodeStyle"/>.
    /// </summary>
    /// <param name="wrapped">The decorated node style.</param>
    public ShadowNodeStyleDecorator([NotNull]INodeStyle wrapped) {
      // The wrapped style is never null, so the renderer always has a style to delegate to.
      if (wrapped == null) {
        throw new ArgumentNullException("wrapped");
      }
      this.@wrapped = wrapped;
    }

    /// <summary>
    /// Gets or sets the decorated <see cref="INodeStyle"/>.
    /// </summary>
    /// <remarks>
    /// The default is an instance of <see cref="ShapeNodeStyle"/> with the default values.
    /// </remarks>
    [NotNull]
    [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
    public INodeStyle Wrapped
    {
      get { return @wrapped; }
      set {
        if (value == null) {
          throw new ArgumentNullException();
        }
        @wrapped = value;
      }
    }

    /// <summary>
    /// Returns the <see cref="INodeStyleRenderer" /> implementation to render this node style onto a <see cref="CanvasControl" />.
    /// </summary>
    /// <value>The <see cref="INodeStyleRenderer" /> implementation to render this node style onto a <see cref="CanvasControl" />.</value>
    public INodeStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Performs any initialization tasks that are necessary prior to rendering.
    /// </summary>
    /// <param name="context">The context to install this instance in.</param>
    /// <param name="item">The node this instance is used for.</param>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual void Install(ICanvasInstallContext context, INode item) {
      renderer.Install(context, item);
    }

    /// <summary>
    /// Creates a clone of this instance.
    /// </summary>
    /// <returns>A new instance with the same settings as this instance.</returns>
    public object Clone() {
      // The copy is shallow: it shares the wrapped style and the renderer with this instance.
      return MemberwiseClone();
    }


    internal class ShadowRenderer : AbstractNodeStyleRenderer<ShadowNodeStyleDecorator> {
      // shadow constants
      private const int ShadowMargin = 10;
      private static readonly Color ShadowColor;
      private Effect shadowEffect;
      private const int ShadowDeltaX = 2;
      private const int ShadowDeltaY = 2;

      static ShadowRenderer() {
        // Black at an alpha of 96 out of 255, so the shadow is about 38% opaque.
        ShadowColor = Color.FromArgb(96, 0, 0, 0);
      }

      public ShadowRenderer() {}

      private Effect ShadowBitmapEffect
      {
        get
        {
          // The effect is built once and frozen, so every visual of this renderer can share it.
          if (this.shadowEffect == null)
          {
            DropShadowEffect effect = new DropShadowEffect();
            effect.Color = ShadowColor;
            // Direction 315 with depth 4 puts the shadow below and to the right of the node.
            effect.Direction = 315;
            effect.Opacity = 1;
            effect.ShadowDepth = 4;
            effect.BlurRadius = 4;
            effect.Freeze();
            this.shadowEffect = effect;
          }
          return this.shadowEffect;
        }
      }

      /// <inheritdoc />
      public override bool IsHit(PointD p, ICanvasContext ctx) {
        // Hit testing uses only the wrapped style, so clicks on the shadow alone do not hit the
        // node.
        IHitTestable wrapped = @style.@wrapped.Renderer.GetHitTestable(@item, @style.@wrapped);
        return wrapped.IsHit(p, ctx);
      }

      /// <inheritdoc />
      public override bool IsInBox(RectD box, ICanvasContext ctx) {
        IBoxHitTester wrapped = @style.@wrapped.Renderer.GetMarqueeTestable(@item, @style.@wrapped);
        return wrapped.IsInBox(box, ctx);
      }

      /// <inheritdoc />
      public override RectD GetBounds(ICanvasContext ctx) {
        IBoundsProvider wrapped = @style.@wrapped.Renderer.GetBoundsProvider(@item, @style.@wrapped);

        int offset = ShadowMargin;

        RectD actualBounds = wrapped.GetBounds(ctx);

        // Only a non-empty wrapped box gets the shadow margin; otherwise the base bounds are grown
        // by the margin.
        if (actualBounds.Width > 0 && actualBounds.Height > 0) {
          // Example: bounds (0,0,100,50) give shadow (-8,-8,120,70), and the result is their
          // union.
          double x = actualBounds.X - offset + ShadowDeltaX;
          double y = actualBounds.Y - offset + ShadowDeltaY;
          double width = actualBounds.Width + offset + offset;
          double height = actualBounds.Height + offset + offset;
          RectD shadow = new RectD(x, y, width, height);
          return actualBounds + shadow;
        } else {
          return base.GetBounds(ctx).Inflate((double)offset);
        }
      }

      /// <inheritdoc/>
      public override IShapeGeometry GetShapeGeometry(
          INode node, INodeStyle style) {
        ShadowNodeStyleDecorator decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null) {
          // Geometry always comes from the wrapped style, so edges end at the node's real outline,
          // not at the shadow.
          return decorator.@wrapped.Renderer.GetShapeGeometry(node, decorator.@wrapped);
        } else {
          return base.GetShapeGeometry(node, style);
        }
      }

      /// <inheritdoc />
      public override PointD? GetIntersection(PointD inner, PointD outer) {
        IShapeGeometry geometry = GetShapeGeometry(@item, @style);
        return geometry.GetIntersection(inner, outer);
      }

      /// <inheritdoc />
      public override bool IsInside(PointD point) {
        IShapeGeometry geometry = GetShapeGeometry(@item, @style);
        return geometry.IsInside(point);
      }

      /// <inheritdoc />
      public override GeometryPath GetOutline() {
        IShapeGeometry geometry = GetShapeGeometry(@item, @style);
        return geometry.GetOutline();
      }

      /// <inheritdoc />
      public override Visual CreateVisual(IPaintContext ctx) {
        INodeStyle wrapped = @style.@wrapped;
        IVisualCreator creator = wrapped.Renderer.GetVisualCreator(@item, wrapped);
        Visual visual = creator.CreateVisual(ctx);
        // A wrapped style that draws nothing yields null and gets no shadow group.
        if (visual != null) {
          CanvasLayer visualGroup = new CanvasLayer();
          visualGroup.Add(visual);
          visualGroup.Effect = this.ShadowBitmapEffect;
          return visualGroup;
        }
        return visual;
      }

      /// <inheritdoc />
      public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
        CanvasLayer visualGroup = oldVisual as CanvasLayer;
        // A visual that is not a group was not made here, so a new one is created.
        if (visualGroup == null)
          return CreateVisual(ctx);

        INodeStyle wrapped = @style.@wrapped;
        IVisualCreator creator = wrapped.Renderer.GetVisualCreator(@item, wrapped);
        // The group's first child is always the wrapped visual, as set up by CreateVisual.
        Visual visual = creator.UpdateVisual(ctx, visualGroup.Children[0]);
        // A null from the wrapped style is passed on, so the caller drops the whole shadow group.
        if (visual == null)
          return null;

        visualGroup.Children[0] = visual;
        visualGroup.Effect = this.ShadowBitmapEffect;
        return visualGroup;
      }

      /// <inheritdoc />
      public override object Lookup(Type type) {
        // insets, size and group bounds always come from the wrapped style
        if (type == typeof (IInsetsProvider<INode>) || 
            type == typeof (IItemSizeProvider<INode>) || 
            type == typeof (IGroupBoundsCalculator)) {
          // These lookups skip this renderer's own overrides, so layout and size behave exactly as
          // the plain wrapped style.
          return @style.@wrapped.Renderer.GetContext(@item, @style.@wrapped).Lookup(type);
        }

        // check for overrides in this object
        object result = base.Lookup(type);
        if (result != null) {
          return result;
        }

        // use the wrapped style for other context sensitive things
        return @style.@wrapped.Renderer.GetContext(@item, @style.@wrapped).Lookup(type);
      }

    }
  }
}
