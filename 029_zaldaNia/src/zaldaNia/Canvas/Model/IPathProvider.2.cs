using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Provider interface for viewing a path by which two nodes are connected.
  /// </summary>
  public interface IPathProvider {
    /// <summary>
    /// Gets the path for the given context.
    /// </summary>
    /// <param name="canvasContext">The context.</param>
    /// <returns>The path, or <see langword="null"/>.</returns>
    [CanBeNull]
    GeneralPath GetPath(ICanvasContext canvasContext);
  }
}
