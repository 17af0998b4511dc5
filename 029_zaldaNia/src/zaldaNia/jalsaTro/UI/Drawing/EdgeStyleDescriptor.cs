using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// Describes how to use an <see cref="IEdgeStyle"/> implementation for rendering an <see cref="IEdge"/>
  ///</summary>
  /// <remarks>
  /// <p>
  /// The <see cref="CanvasObject.UserObject"/> must be the edge. The style renderers for the canvas object are all
  /// delegated to the renderer of the edge's style.
  /// </p>
  /// <p>
  /// If the edge has no style, the methods of this descriptor return null.
  /// </p>
  /// </remarks>
  public class EdgeStyleDescriptor : ICanvasObjectDescriptor
  {
    ///<summary>
    /// The static instance of this class.
    ///</summary>
    public static readonly ICanvasObjectDescriptor Instance = new EdgeStyleDescriptor();

    ///<summary>
    /// Gets the <see cref="IVisualCreator"/> from <paramref name="forUserObject"/>.
    ///</summary>
    /// <remarks>
    /// The <paramref name="forUserObject"/> must be an <see cref="IEdge"/> instance. The renderer of the
    /// corresponding style is asked for the visual creator.
    /// </remarks>
    /// <param name="forUserObject">The <see cref="IEdge"/> to get the <see cref="IVisualCreator"/> for.</param>
    /// <returns></returns>
    public IVisualCreator GetVisualCreator(object forUserObject)
    {
      // The cast throws when the user object is not an IEdge; only an edge with no style gives
      // null.
      var edge = (IEdge)forUserObject;
      var style = edge.Style;
      // A style with a null renderer would throw here rather than return null.
      return (style != null) ? style.Renderer.GetVisualCreator(edge, style) : null;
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
      // Same lookup pattern as GetVisualCreator: the renderer is resolved fresh from the current
      // style on each call.
      var edge = (IEdge)forUserObject;
      var style = edge.Style;
      return (style != null) ? style.Renderer.GetBoundsProvider(edge, style) : null;
    }

    ///<summary>
    /// Gets the <see cref="CanvasObject.VisibilityTest"/>from <paramref name="forUserObject"/>.
    ///</summary>
    /// <seealso cref="GetVisualCreator"/>
    public IVisibilityTest GetVisibilityTest(object forUserObject)
    {
      // The style is read on every call, so a changed style takes effect on the next visibility
      // query.
      var edge = (IEdge)forUserObject;
      var style = edge.Style;
      return (style != null) ? style.Renderer.GetVisibilityTest(edge, style) : null;
    }

    ///<summary>
    /// Gets the <see cref="CanvasObject.HitTestable"/>from <paramref name="forUserObject"/>.
    ///</summary>
    /// <seealso cref="GetVisualCreator"/>
    public IHitTestable GetHitTestable(object forUserObject)
    {
      // Hit testing follows the edge's current style in the same way.
      var edge = (IEdge)forUserObject;
      var style = edge.Style;
      return (style != null) ? style.Renderer.GetHitTestable(edge, style) : null;
    }
  }
}
