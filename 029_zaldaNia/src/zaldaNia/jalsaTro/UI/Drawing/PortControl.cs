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

    internal void Initialize(IPaintContext ctx, IPort item, IStyle<IPort> style) {
      // The style is cast without a check, so only IPortVisualStyle instances may be passed; any
      // other style throws InvalidCastException.
      InitializeCore(ctx, item, (IPortVisualStyle)style);
    }

    internal void Refresh(IPaintContext ctx, IPort item, IStyle<IPort> style) {
      RefreshCore(ctx, item, (IPortVisualStyle)style);
    }

    /// <exclude/>
    protected virtual void InitializeCore([CanBeNull] IPaintContext ctx, [NotNull] IPort port, [NotNull] IPortVisualStyle style) {
      // Without a paint context the control has no canvas, and UpdateContent then falls back to an
      // empty lookup.
      Canvas = ctx != null ? ctx.Canvas : null;
      Item = port;
      UpdateItemState(ctx, port, (IStyle<IPort>)style);
      // The size is set before the content, so the content is laid out within the style's render
      // size.
      UpdateSize(style);
      UpdateContent(style, port);
    }

    /// <exclude/>
    protected virtual void RefreshCore([CanBeNull] IPaintContext ctx, [NotNull] IPort port, [NotNull] IPortVisualStyle style) {
      // Unlike initialization, refreshing keeps the Canvas and Item already assigned.
      UpdateItemState(ctx, port, (IStyle<IPort>)style);
      UpdateSize(style);
      UpdateContent(style, port);
    }

    /// <summary> 
    /// Updates the content of this control with the user tag that <paramref name="style"/> provides for <paramref name="port"/>.</summary>
    /// <param name="style">The <see cref="IPortVisualStyle"/> instance to use for rendering.</param>
    /// <param name="port">The <see cref="IPort"/> instance to apply the style to.</param>
    protected virtual void UpdateContent([NotNull] IPortVisualStyle style, [NotNull] IPort port) {
      // Empty lookup stands in when the control was initialized without a canvas.
      Content = style.UserTagProvider.GetUserTag(port, Canvas ?? Lookups.Empty);
    }

    /// <summary>
    /// Updates this control's size according to the <see cref="IPortVisualStyle"/> specified by <paramref name="style"/>.
    /// </summary>
    /// <param name="style">The <see cref="IPortVisualStyle"/>.</param>
    protected virtual void UpdateSize([NotNull] IPortVisualStyle style) {
      // The control's width and height always follow the style's RenderSize, overwriting any size
      // set earlier.
      SizeD size = style.RenderSize;
      Width = size.Width;
      Height = size.Height;
    }
  }
}
