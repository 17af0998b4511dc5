using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The styled item that describes a port and its style for the created <see cref="T:System.Windows.UIElement" />.
  /// </summary>
  public class PortStyleVisual : StyledItem<IPort>
  {
    /// <summary>
    /// Initializes a new instance for the given port and style.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="modelItem">The port.</param>
    /// <param name="style">The style of the port.</param>
    public PortStyleVisual(IPaintContext context, IPort modelItem, IPortUIElementStyle style)
      : base(context, modelItem, style)
    {
    }

    /// <summary>
    /// Gets the port.
    /// </summary>
    public IPort Port
    {
      // Same object as ModelItem; this property only narrows the name for ports.
      get { return ModelItem; }
    }

    /// <summary>
    /// Gets the style of the port.
    /// </summary>
    public IPortUIElementStyle PortStyle
    {
      // Uses "as", so this yields null rather than throwing if the stored style is not an
      // IPortUIElementStyle.
      get { return Style as IPortUIElementStyle; }
    }
  }
}
