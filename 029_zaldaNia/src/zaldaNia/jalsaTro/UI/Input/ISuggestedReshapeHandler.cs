using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A handler allowing applications to customize the reshaping of nodes.
  /// </summary>
  public interface ISuggestedReshapeHandler
  {
    /// <summary>
    /// Called when the bounds of the node are about to be changed.
    /// </summary>
    /// <param name="context">The context in which an input gesture took place.</param>
    /// <param name="args">the args provided during the gesture.</param>
    /// <param name="suggestedLayout">The suggested layout.</param>
    /// <param name="node">The node.</param>
    void Reshape([NotNull] ActionContext context, [NotNull] IInputEventArgs args, RectD suggestedLayout, [NotNull] INode node);
  }
}
