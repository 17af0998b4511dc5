using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Configuration object for new <see cref="INode"/> instances.
  /// </summary>
  public interface INodeDefaults {

    /// <summary>
    /// Gets/Sets the style that is used for new nodes.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style { get; set; }

    /// <summary>
    /// Creates the style for a new node.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.INodeStyle CreateNodeStyle();

    /// <summary>
    /// Gets/Sets whether the style is shared by all new nodes.
    /// </summary>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Gets/Sets the defaults for the ports of new nodes.
    /// </summary>
    [NotNull]
    IPortDefaults Ports { get; set; }

    /// <summary>
    /// Gets/Sets the defaults for the labels of new nodes.
    /// </summary>
    [NotNull]
    ILabelDefaults Labels { get; set; }

    /// <summary>
    /// Gets/Sets the size of new nodes.
    /// </summary>
    SizeD Size { get; set; }
  }
}
