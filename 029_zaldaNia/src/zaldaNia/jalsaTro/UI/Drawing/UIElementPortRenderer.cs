using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using Size = System.Windows.Size;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Default implementation of an <see cref="T:zaldaNia.jalsaTro.UI.Drawing.IPortStyleRenderer" />.
  /// </summary>
  /// <remarks>You can use this class as a delegate from your own implementation.</remarks>
  public class UIElementPortRenderer : AbstractStyleRenderer<IPort, IPortStyle, IPortUIElementStyle>, IPortStyleRenderer
  {
    /// <summary>
    /// The location of the port.
    /// </summary>
    protected IPoint location;

    /// <summary>
    /// Creates a <see cref="T:System.Windows.UIElement" /> for the given item to 
    /// draw it onto the given parent visual.
    /// </summary>
    /// <param name="ctx">The context to use to create this visual.</param>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      // Centers the box on the port: for a 10 by 10 size at location (100, 50) the bounds start at
      // (95, 45).
      Size s = GetRenderSize();
      Rect bounds = new Rect(item.Location.X - s.Width * 0.5, item.Location.Y - s.Height * 0.5, s.Width, s.Height);
      return UIElementStyle<IPort>.CreateStyledPresenter(CreateStyleVisual(ctx), (IUIElementStyle<IPort>)style, bounds);
    }

    /// <summary>
    /// Creates a styled item to be used with the created <see cref="T:System.Windows.UIElement" />.
    /// </summary>
    /// <remarks>
    /// This may be overridden to create a sub type.
    /// </remarks>
    /// <param name="ctx">The context.</param>
    protected virtual StyledItem<IPort> CreateStyleVisual(IPaintContext ctx)
    {
      return new PortStyleVisual(ctx, item, style);
    }

    /// <summary>
    /// Updates the <see cref="T:System.Windows.UIElement" /> associated with the given
    /// item to reflect changes of the state of the port.
    /// </summary>
    /// <param name="ctx">The context to use to update the visual.</param>
    /// <param name="oldVisual">The old visual to update.</param>
    /// <returns>
    /// The same or a new visual.
    /// </returns>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      UIElement el = oldVisual as UIElement;
      // If the old visual is not a UIElement it cannot be rearranged, so a fresh one is built
      // instead.
      if (el == null)
      {
        return CreateVisual(ctx);
      }
      Size s = GetRenderSize();
      // Must stay the same centering math as CreateVisual, or an updated port would shift relative
      // to a newly created one.
      Rect bounds = new Rect(item.Location.X - s.Width * 0.5, item.Location.Y - s.Height * 0.5, s.Width, s.Height);
      return UIElementStyle<IPort>.ArrangeElement(el, bounds);
    }

    /// <summary>
    /// Gets the layout of the port.
    /// </summary>
    public IPoint Location
    {
      get { return item.Location; }
    }

    ///<summary>
    /// Performs a hit test on a given port with respect to its style.
    /// </summary>
    /// <remarks>The hit test coordinates are in world coordinates and are given as well as the sensitivity of the
    /// hit test.</remarks>
    /// <param name="p">The point to test in world coordinates.</param>
    /// <param name="ctx">The context that provides further information.</param>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // Uses the cached location field, so Configure must have run for the current item first; the
      // test ignores RenderSize and counts only the hit radius around the center point.
      return p.DistanceTo(location.ToPointD()) <= ctx.HitTestRadius;
    }

    /// <summary>
    /// Determines whether the given port is stabbed by the <paramref name="box" />.
    /// </summary>
    /// <remarks> Note that stab test is usually only used for marquee selection. Therefore, return IsFullyInBox if
    /// only a complete marquee selection is supported.</remarks>
    /// <param name="box">The box in world coordinates.</param>
    /// <param name="ctx">The canvas context for additional information.</param>
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      // Like IsHit, tests only the center point with the hit radius, not the whole rendered box.
      return box.Contains(location.ToPointD(), ctx.HitTestRadius);
    }

    ///<summary>
    /// Returns a rectangle with the size of the port's dimension, centered at the port's
    /// <see cref="P:zaldaNia.jalsaTro.UI.Model.IPort.Location" />.
    ///</summary>
    /// <remarks>
    /// Although technically similar to <see cref="M:zaldaNia.jalsaTro.UI.Drawing.UIElementPortRenderer.IsVisible(zaldaNia.Canvas.Geometry.Structs.RectD,zaldaNia.Canvas.ICanvasContext)" />, this method does not
    /// use the results of that method to perform the test. Instead, it uses the size defined in the port style
    ///  and the ports location.
    /// </remarks>
    public override RectD GetBounds(ICanvasContext ctx)
    {
      Size s = GetRenderSize();
      // Reads the cached location, so it depends on Configure having been called for this item.
      return new RectD(location.X - s.Width * 0.5, location.Y - s.Height * 0.5, s.Width, s.Height);
    }

    /// <summary>
    /// Determines if the the drawing of the canvas object is within the given clipping rectangle.
    /// </summary>
    /// <remarks>
    /// Although technically similar to <see cref="M:zaldaNia.jalsaTro.UI.Drawing.UIElementPortRenderer.GetBounds(zaldaNia.Canvas.ICanvasContext)" />, this method does not
    /// use the results of that method to perform the test. Instead, it uses the size defined in the port style
    ///  and the ports location.
    /// </remarks>
    public override bool IsVisible(RectD clip, ICanvasContext ctx)
    {
      // Refreshes the cached location before testing, although this method then reads Location
      // directly.
      Configure();
      Size s = GetRenderSize();
      IPoint l = Location;
      return clip.Intersects(new RectD(l.X - s.Width * 0.5, l.Y - s.Height * 0.5, s.Width, s.Height));
    }

    /// <summary>
    /// Gets the size of the rendering as defined by the style.
    /// </summary>
    protected virtual Size GetRenderSize()
    {
      // Subclasses can override this to size ports per item instead of per style.
      return style.RenderSize;
    }

    /// <summary>
    /// Creates the descriptor that is used for the canvas objects of the ports.
    /// </summary>
    protected override ICanvasObjectDescriptor CreateStyleDescriptor()
    {
      return PortStyleDescriptor.Instance;
    }

    /// <summary>
    /// Gets a preferred size based on measurement of the visual returned by
    /// <see cref="M:zaldaNia.jalsaTro.UI.Drawing.UIElementPortRenderer.CreateVisual(zaldaNia.Canvas.Drawing.IPaintContext)" />.
    /// </summary>
    /// <returns>A preferred size or a default size if the visual is no UIElement or not valid.</returns>
    protected virtual ISize GetPreferredSize()
    {
      // Passes a null context, so templates and styled items must tolerate having no paint context
      // during measurement.
      Visual v = CreateVisual(null);
      UIElement uiElement = v as UIElement;
      if (uiElement != null)
      {
        // Measuring with infinite space yields the element's natural desired size.
        uiElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
        Size desiredSize = uiElement.DesiredSize;
        if (uiElement.IsMeasureValid)
        {
          return new zaldaNia.Canvas.Geometry.Size(desiredSize.Width, desiredSize.Height);
        }
      }
      // Fallback when no UIElement came back or its measure is still invalid.
      return new zaldaNia.Canvas.Geometry.Size(50, 10); // Give a default size
    }

    /// <summary>
    /// Gets a preferred size for the given <see cref="T:zaldaNia.jalsaTro.UI.Model.IPort" /> and 
    /// <see cref="T:zaldaNia.jalsaTro.UI.Drawing.IPortStyle" />.
    /// </summary>
    /// <remarks>You don't need to set <see paramref="port" /> or <paramref name="style" /> when overriding this method.</remarks>
    /// <param name="port">The port to determine the preferred size for.</param>
    /// <param name="style">The style to determine the preferred size for.</param>
    public virtual ISize GetPreferredSize(IPort port, IPortStyle style)
    {
      // Binds the shared renderer to this port and style before measuring; the cast throws if the
      // style is not a UIElement port style.
      SetItem(port);
      SetStyle((IPortUIElementStyle)style);
      Configure();
      return GetPreferredSize();
    }

    /// <summary>
    /// Called on each access to a method that is accessing the item or the style or
    /// the zoom level allowing to cache these.
    /// </summary>
    protected override void Configure()
    {
      // Caches the item's location so that hit, box and bounds tests read a field instead of the
      // item.
      location = Location;
    }
  }
}
