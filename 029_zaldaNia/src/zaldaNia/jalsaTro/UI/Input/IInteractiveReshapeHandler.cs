using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Handler used for interactive node reshaping.
  /// </summary>
  public interface IInteractiveReshapeHandler
  {
    /// <summary>
    /// Reshapes the node.
    /// </summary>
    /// <param name="context">The action context.</param>
    /// <param name="args">The input event args.</param>
    /// <param name="node">The node.</param>
    /// <param name="reshapeRectangleContext">The reshape context.</param>
    void Reshape([NotNull] ActionContext context, [NotNull] IInputEventArgs args, [NotNull] INode node, [NotNull] ReshapeContext reshapeRectangleContext);
  }
}
