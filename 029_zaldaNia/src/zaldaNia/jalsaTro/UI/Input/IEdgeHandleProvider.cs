using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides handles for the ends of an edge.
  /// </summary>
  public interface IEdgeHandleProvider
  {
    /// <summary>
    /// Returns a handle for one end of an edge.
    /// </summary>
    /// <param name="context">
    /// The input mode context.
    /// </param>
    /// <param name="edge">
    /// The edge for which a handle should be returned.
    /// </param>
    /// <param name="sourceHandle">
    /// Whether the handle for the source end shall be returned.
    /// </param>
    /// <returns>
    /// The handle or <see langword="null"/>.
    /// </returns>
    [CanBeNull]
    IHandle GetHandle([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourceHandle);
  }
}
