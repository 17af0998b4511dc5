using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A node in a graph.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public interface INode : IPortOwner, ILabelOwner
  {
    /// <summary>
    /// Gets the layout of the node.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Geometry.IRectangle Layout { get; }

    /// <summary>
    /// Gets the style of the node.
    /// </summary>
    [NotNull]
    INodeStyle Style { get; }
  }
}
