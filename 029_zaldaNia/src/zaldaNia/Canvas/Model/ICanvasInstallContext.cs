using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Provides services for installing canvas objects.
  /// </summary>
  public interface ICanvasInstallContext : ILookupSource {
    /// <summary>
    /// A property to access the associated <see cref="CanvasControl">canvas</see>.
    /// </summary>
    [NotNull]
    CanvasControl Canvas { get; }

    /// <summary>
    /// A property to access the associated <see cref="ICanvasObjectGroup">canvas object group</see>.
    /// </summary>
    [NotNull]
    ICanvasObjectGroup CanvasObjectGroup { get; }

    /// <summary>
    /// Adds the given <paramref name="canvasObject"/> to this context.
    /// </summary>
    /// <param name="canvasObject"> The given canvas object that should be added</param>
    void RegisterCanvasObject(ICanvasObject canvasObject);
  }
}
