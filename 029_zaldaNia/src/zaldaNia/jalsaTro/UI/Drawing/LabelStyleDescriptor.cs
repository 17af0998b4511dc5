using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// Describes how to use an <see cref="ILabelStyle"/> implementation for rendering an <see cref="ILabel"/>
  ///</summary>
  /// <remarks>
  /// <p>
  /// The <see cref="CanvasObject.UserObject"/> must be the label. The style renderers for the canvas object are all
  /// delegated to the renderer of the label's style.
  /// </p>
  /// <p>
  /// If the label has no style, the methods of this descriptor return null.
  /// </p>
  /// </remarks>
  public class LabelStyleDescriptor : ICanvasObjectDescriptor
  {
    ///<summary>
    /// The static instance of this class.
    ///</summary>
    public static readonly ICanvasObjectDescriptor Instance = new LabelStyleDescriptor();

    ///<summary>
    /// Gets the <see cref="IVisualCreator"/> from <paramref name="forUserObject"/>.
    ///</summary>
    /// <remarks>
    /// The <paramref name="forUserObject"/> must be an <see cref="ILabel"/> instance. The renderer of the
    /// corresponding <see cref="ILabelStyle"/> is asked for the visual creator.
    /// </remarks>
    /// <param name="forUserObject">The <see cref="ILabel"/> to get the <see cref="IVisualCreator"/> for.</param>
    /// <returns>May return null, if the style returns a null renderer.</returns>
    public IVisualCreator GetVisualCreator(object forUserObject)
    {
      // The cast throws for a non-label user object; a label with no style gives null.
      var label = (ILabel)forUserObject;
      var style = label.Style;
      // A style with a null renderer throws here.
      return (style != null) ? style.Renderer.GetVisualCreator(label, style) : null;
    }

    ///<summary>
    /// A hook for implementors to override whether <paramref name="canvasObject"/> shall be visible.
    ///</summary>
    /// <param name="canvasObject">The canvas object associated with this descriptor</param>
    /// <param name="context">The canvas context for which this canvas object is queried</param>
    /// <returns>True, if <paramref name="canvasObject"/> should be installed on canvas for <paramref name="context"/>.</returns>
    /// <remarks>Since this implementation always returns <c>true</c> this method can safely be overridden
    /// without calling the base-method.</remarks>
    public virtual bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
    {
      return true;
    }

    ///<summary>
    /// Gets the <see cref="CanvasObject.BoundsProvider"/>from <paramref name="forUserObject"/>.
    ///</summary>
    /// <seealso cref="GetVisualCreator"/>
    public IBoundsProvider GetBoundsProvider(object forUserObject)
    {
      // Bounds come from the renderer of the label's current style, looked up again on each call.
      var label = (ILabel)forUserObject;
      var style = label.Style;
      return (style != null) ? style.Renderer.GetBoundsProvider(label, style) : null;
    }

    ///<summary>
    /// Gets the <see cref="CanvasObject.VisibilityTest"/>from <paramref name="forUserObject"/>.
    ///</summary>
    /// <seealso cref="GetVisualCreator"/>
    public IVisibilityTest GetVisibilityTest(object forUserObject)
    {
      // Visibility depends on the label's style at the moment of the query.
      var label = (ILabel)forUserObject;
      var style = label.Style;
      return (style != null) ? style.Renderer.GetVisibilityTest(label, style) : null;
    }

    ///<summary>
    /// Gets the <see cref="CanvasObject.HitTestable"/>from <paramref name="forUserObject"/>.
    ///</summary>
    /// <seealso cref="GetVisualCreator"/>
    public IHitTestable GetHitTestable(object forUserObject)
    {
      // Hit testing uses the renderer of the label's current style.
      var label = (ILabel)forUserObject;
      var style = label.Style;
      return (style != null) ? style.Renderer.GetHitTestable(label, style) : null;
    }
  }
}
