using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A callback by which clients may control the reshaping of nodes within an input mode.
  /// </summary>
  public interface INodeReshapeHandler
  {
    /// <summary>
    /// Called when a <see cref="zaldaNia.jalsaTro.UI.Model.INode"/> is reshaped.
    /// </summary>
    /// <param name="context">The snap controller.</param>
    /// <param name="args">Carries information about the event.</param>
    /// <param name="node">The node which will be changed.</param>
    /// <param name="reshapeRectangleContext">The parameters of the reshape operation.</param>
    void HandleReshape([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, [NotNull] INode node, [NotNull] ReshapeParameters reshapeRectangleContext);
  }
}
