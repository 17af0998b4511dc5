using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A canvas object descriptor for ports that delegates to the renderer
  /// of the port's style.
  /// </summary>
  public class PortStyleDescriptor : ICanvasObjectDescriptor
  {
    /// <summary>
    /// The shared instance of this descriptor.
    /// </summary>
    public static readonly ICanvasObjectDescriptor Instance = new PortStyleDescriptor();

    /// <summary>
    /// Gets the <see cref="T:zaldaNia.Canvas.Drawing.IVisualCreator" /> of the style's renderer
    /// for the user object.
    /// </summary>
    /// <param name="forUserObject">The port.</param>
    /// <returns>a visual creator or <see langword="null" /> if the port has no style.</returns>
    public IVisualCreator GetVisualCreator(object forUserObject)
    {
      // The cast throws if the object is not a port; each query goes to the renderer of that
      // port's own style.
      IPort port = (IPort)forUserObject;
      IPortStyle style = port.Style;
      if (style != null)
      {
        return style.Renderer.GetVisualCreator(port, style);
      }
      return null;
    }

    /// <summary>
    /// Gets the <see cref="T:zaldaNia.Canvas.Drawing.IBoundsProvider" /> of the style's renderer
    /// for the user object.
    /// </summary>
    /// <param name="forUserObject">The port.</param>
    /// <returns>a bounds provider or <see langword="null" /> if the port has no style.</returns>
    public IBoundsProvider GetBoundsProvider(object forUserObject)
    {
      IPort port = (IPort)forUserObject;
      IPortStyle style = port.Style;
      if (style != null)
      {
        return style.Renderer.GetBoundsProvider(port, style);
      }
      return null;
    }

    /// <summary>
    /// Gets the <see cref="T:zaldaNia.Canvas.Drawing.IVisibilityTest" /> of the style's renderer
    /// for the user object.
    /// </summary>
    /// <param name="forUserObject">The port.</param>
    /// <returns>a visibility test or <see langword="null" /> if the port has no style.</returns>
    public IVisibilityTest GetVisibilityTest(object forUserObject)
    {
      IPort port = (IPort)forUserObject;
      IPortStyle style = port.Style;
      if (style != null)
      {
        return style.Renderer.GetVisibilityTest(port, style);
      }
      return null;
    }

    /// <summary>
    /// Gets the <see cref="T:zaldaNia.Canvas.Drawing.IHitTestable" /> of the style's renderer
    /// for the user object.
    /// </summary>
    /// <param name="forUserObject">The port.</param>
    /// <returns>a hit testable or <see langword="null" /> if the port has no style.</returns>
    public IHitTestable GetHitTestable(object forUserObject)
    {
      IPort port = (IPort)forUserObject;
      IPortStyle style = port.Style;
      if (style != null)
      {
        return style.Renderer.GetHitTestable(port, style);
      }
      return null;
    }

    /// <summary>
    /// Accepts every canvas object.
    /// </summary>
    /// <param name="canvasObject">The canvas object.</param>
    /// <param name="context">The context.</param>
    public virtual bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
    {
      // Never rejects, so every canvas object is treated as current and is never handed to another
      // descriptor.
      return true;
    }
  }
}
