using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Configuration object for new <see cref="IEdge"/> instances.
  /// </summary>
  public interface IEdgeDefaults {

    /// <summary>
    /// Gets/Sets the defaults for the ports of new edges.
    /// </summary>
    [NotNull]
    IPortDefaults Ports { get; set; }

    /// <summary>
    /// Gets/Sets the defaults for the labels of new edges.
    /// </summary>
    [NotNull]
    ILabelDefaults Labels { get; set; }

    /// <summary>
    /// Gets/Sets the style that is used for new edges.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style { get; set; }

    /// <summary>
    /// Creates the style for a new edge.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CloneStyle();

    /// <summary>
    /// Gets/Sets whether the style is shared by all new edges.
    /// </summary>
    bool ShareStyleInstance { get; set; }
  }
}
