using zaldaNia.Canvas;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Extension methods for adding canvas objects during installation.
  /// </summary>
  public static class CanvasModelExtensions
  {
    /// <summary>
    /// Adds a canvas object to the given group and registers it with the context.
    /// </summary>
    public static ICanvasObject Add(this ICanvasInstallContext context, object userObject, ICanvasObjectDescriptor descriptor, ICanvasObjectGroup canvasObjectGroup)
    {
      // The object is first added to the canvas and then registered with the context, so it can be
      // removed together with its installation later.
      ICanvasObject canvasObject = context.Canvas.Add(userObject, descriptor, canvasObjectGroup);
      context.RegisterCanvasObject(canvasObject);
      return canvasObject;
    }

    /// <summary>
    /// Adds a canvas object to the group of the context and registers it with the context.
    /// </summary>
    public static ICanvasObject Add(this ICanvasInstallContext context, object userObject, ICanvasObjectDescriptor descriptor)
    {
      // Same as above, but the object goes into the group supplied by the context.
      ICanvasObject canvasObject = context.Canvas.Add(userObject, descriptor, context.CanvasObjectGroup);
      context.RegisterCanvasObject(canvasObject);
      return canvasObject;
    }
  }
}
