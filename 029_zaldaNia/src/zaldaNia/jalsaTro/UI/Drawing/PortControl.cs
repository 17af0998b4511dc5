using System.Windows;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// Control that represents a port in the canvas.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
  public class PortControl : SelectableItemControl<IPort> {    
    /// <summary>
    /// Points WPF at the default template keyed by this type, so a theme can style every port
    /// control.
    /// </summary>
    static PortControl() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof (PortControl), new FrameworkPropertyMetadata(typeof (PortControl)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortControl"/> class.
    /// </summary>
    public PortControl() {}

    internal void Initialize(IPaintContext ctx, IPort item, IItemStyle<IPort> style) {
      // The style is cast without a check, so only IPortControlStyle instances may be passed; any
      // other style throws InvalidCastException.
      InitializeCore(ctx, item, (IPortControlStyle)style);
    }

    internal void Refresh(IPaintContext ctx, IPort item, IItemStyle<IPort> style) {
      RefreshCore(ctx, item, (IPortControlStyle)style);
    }

    /// <exclude/>
    protected virtual void InitializeCore([CanBeNull] IPaintContext ctx, [NotNull] IPort port, [NotNull] IPortControlStyle style) {
      // Without a paint context the control has no canvas, and UpdateContent then falls back to an
      // empty lookup.
      Canvas = ctx != null ? ctx.Canvas : null;
      Item = port;
      UpdateItemState(ctx, port, (IItemStyle<IPort>)style);
      // The size is set before the content, so the content is laid out within the style's render
      // size.
      UpdateSize(style);
      UpdateContent(style, port);
    }

    /// <exclude/>
    protected virtual void RefreshCore([CanBeNull] IPaintContext ctx, [NotNull] IPort port, [NotNull] IPortControlStyle style) {
      // Unlike initialization, refreshing keeps the Canvas and Item already assigned.
      UpdateItemState(ctx, port, (IItemStyle<IPort>)style);
      UpdateSize(style);
      UpdateContent(style, port);
    }

    /// <summary> 
    /// Updates the content of this control with the user tag that <paramref name="style"/> provides for <paramref name="port"/>.</summary>
    /// <param name="style">The <see cref="IPortControlStyle"/> instance to use for rendering.</param>
    /// <param name="port">The <see cref="IPort"/> instance to apply the style to.</param>
    protected virtual void UpdateContent([NotNull] IPortControlStyle style, [NotNull] IPort port) {
      // Empty lookup stands in when the control was initialized without a canvas.
      Content = style.UserTagProvider.GetUserTag(port, Canvas ?? Lookups.Empty);
    }

    /// <summary>
    /// Updates this control's size according to the <see cref="IPortControlStyle"/> specified by <paramref name="style"/>.
    /// </summary>
    /// <param name="style">The <see cref="IPortControlStyle"/>.</param>
    protected virtual void UpdateSize([NotNull] IPortControlStyle style) {
      // The control's width and height always follow the style's RenderSize, overwriting any size
      // set earlier.
      SizeD size = style.RenderSize;
      Width = size.Width;
      Height = size.Height;
    }
  }
}
