using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// Provides an implementation that renders the <see cref="PortControlPortStyle"/> and <see cref="PortControl"/> combination.
  /// </summary>
  public class PortStyleRenderer : AbstractStyleRenderer<IPort, IPortStyle, IPortControlStyle>, IPortRenderer
  {
    // Position of this port as double
    private PointD portPosition_;
    
    // Bounding rectangle of this port
    private RectD boundingRect_;

    /// <summary>
    /// Gets the center of this port instance as <see cref="PointD"/>.
    /// </summary>
    /// <remarks>
    /// The returned point is the <see cref="IPort.Location"/> of the port instance.
    /// </remarks>
    /// <value>The center of this port instance as <see cref="PointD"/>.</value>
    protected PointD Center {
      get { return portPosition_; }
    }

    #region Rendering

    /// <summary>
    /// Directly creates a <see cref="PortControl"/> instance for the
    /// specified port.
    /// </summary>
    public sealed override Visual CreateVisual(IPaintContext ctx) {
      // The control is initialized from the style and then arranged, so it gets its size before
      // its bounds are set.
      PortControl portControl = style.CreatePortControl(ctx, item);
      portControl.Initialize(ctx, item, style);
      Arrange(portControl);
      return portControl;
    }

    /// <summary>
    /// Places the given port control at the bounds of the port.
    /// </summary>
    /// <param name="portControl">The control.</param>
    protected virtual void Arrange(PortControl portControl) {
      // The bounds come from Configure, which must run before the control is arranged.
      WindowsExtensions.SetBounds(portControl, boundingRect_.ToWpfRect());
    }

    /// <inheritdoc />
    public override bool IsHit(PointD p, ICanvasContext ctx) {
      // Quick rejection: anything outside the render box widened by the hit radius cannot hit the
      // shape.
      if (!boundingRect_.Contains(p, ctx.HitTestRadius)) {
        return false;
      }        
      Shape shape = GetOutlineShape(style);

      // no concrete shape -> simple box hit test 
      if (shape == null) {
        // Without an outline shape, hits count anywhere within the rect plus the radius.
        return true;
      }

      // no geometry for the shape -> use the complete rect
      GeometryPath hitPath = ShapeRenderUtil.CreatePrimitiveGeometry(shape, (zaldaNia.Canvas.Geometry.IRectangle)boundingRect_);
      // If the shape gives no geometry, the whole box counts as hit.
      if (hitPath == null) {
        return true;
      }

      if (hitPath.Contains(p, ctx.HitTestRadius)) {
        return true;
      }

      // The outline test with the hit radius catches points that lie just outside a thin or curved
      // shape.
      return hitPath.IsOnOutline(p, ctx.HitTestRadius);
    }

    /// <inheritdoc />
    public override bool IsInBox(RectD box, ICanvasContext ctx) {
      // Marquee selection only checks the box, not the outline shape, so a corner of a round port
      // can be selected.
      return boundingRect_.Intersects(box);
    }

    /// <inheritdoc />
    public override RectD GetBounds(ICanvasContext ctx) {
      return boundingRect_;
    }

    /// <inheritdoc />
    protected override IStyleDescriptor CreateStyleDescriptor() {
      return PortStyleDescriptor.Instance;
    }

    /// <inheritdoc />
    protected override void Configure() {
      portPosition_ = item.Location.ToPointD();

      SizeD size = GetRenderSize();
      // The box is centred on the port. Example: port at (10,20), size 5x5 gives (7.5,17.5,5,5).
      boundingRect_ = new RectD(
        portPosition_.X - (size.Width*0.5), portPosition_.Y - (size.Height*0.5), size.Width, size.Height);
    }

    /// <summary>
    /// Gets the size to render the port control with.
    /// </summary>
    /// <returns>A <see cref="SizeD"/> that determines the size of the port.</returns>
    protected virtual SizeD GetRenderSize() {
      return style.RenderSize;
    }

    /// <inheritdoc />
    public sealed override Visual UpdateVisual(
        [CanBeNull] IPaintContext ctx, [NotNull] Visual oldVisual) {
      // A control is reused only if the old visual is a PortControl; any other visual is replaced
      // by a new one.
      PortControl portControl = oldVisual as PortControl;
      if (portControl != null) {
        portControl.Refresh(ctx, item, style);
        Arrange(portControl);
        return portControl;
      }
      return CreateVisual(ctx);
    }

    /// <summary>
    /// Looks up the context of the port using the style's context lookup.
    /// </summary>
    /// <param name="style">The style to use.</param>
    /// <param name="port">The port to look up the context for.</param>
    /// <param name="type">The type to look up.</param>
    /// <returns>The result of the lookup.</returns>
    protected virtual object LookupContext([NotNull] IPortControlStyle style, [NotNull] IPort port, [NotNull] Type type) {
      return style.ContextLookup.Lookup(port, type);
    }

    /// <summary>
    /// Gets the <see cref="Shape"/> that will be used to determine hit test and
    /// outline of this port.
    /// </summary>
    /// <param name="style">The style to lookup the shape with.</param>
    /// <returns>
    /// The port style's shape.
    /// </returns>
    protected virtual Shape GetOutlineShape([NotNull] IPortControlStyle style) {
      return style.OutlineShape;
    }
    #endregion

    /// <inheritdoc />
    public virtual SizeD GetPreferredSize([NotNull] IPort port, [NotNull] IPortControlStyle style, [CanBeNull] IPaintContext renderContext) {
      // Changes the renderer's current item and style as a side effect, so whatever was configured
      // before is replaced.
      SetItem(port);
      SetStyle(style);
      Configure();
      return GetPreferredSize(renderContext);
    }

    /// <summary>
    /// Returns the preferred size to represent <see cref="IPort"/> object that
    /// this <see cref="IStyleRenderer"/> was configured with.
    /// </summary>
    /// <param name="renderContext">The current render context or <see langword="null"/>.</param>
    /// <returns>The preferred <see cref="SizeD"/> to represent the <see cref="IPort"/></returns>
    protected virtual SizeD GetPreferredSize([CanBeNull] IPaintContext renderContext) {
      PortControl control = style.CreatePortControl(renderContext, item);
      // backup the current size, since Initialize will reset it
      double w = control.Width;
      double h = control.Height;
      control.Initialize(renderContext, item, style);
      control.Width = w;
      control.Height = h;
      // Measured with unbounded space, so the result is the content's natural size.
      return (SizeD)CanvasControl.MeasureContent(renderContext, control, new Size(Double.PositiveInfinity, Double.PositiveInfinity));
    }
  }
}
