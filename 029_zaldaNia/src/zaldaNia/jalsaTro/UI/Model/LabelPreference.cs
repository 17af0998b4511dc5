using System.Runtime.CompilerServices;
using zaldaNia.Support;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using System.Diagnostics.CodeAnalysis;
using Size = System.Windows.Size;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Provides the operations that change the style, the bounds, the labels and the ports of a node.
  /// </summary>
  public interface INodeLabelHost : ILabelOperations {

    /// <summary>
    /// Sets the style of the node. The parameter carries no NotNull annotation, so implementations
    /// decide how to handle null.
    /// </summary>
    void SetStyle(zaldaNia.jalsaTro.UI.Drawing.INodeStyle nodeStyle);

    /// <summary>
    /// Sets the bounds of the node.
    /// </summary>
    /// <param name="bounds">The new bounds.</param>
    void SetLayout(RectD bounds);

    /// <summary>
    /// Sets the location model parameter of the given port.
    /// </summary>
    /// <param name="port">The port to change.</param>
    /// <param name="locationParameter">The location parameter.</param>
    void SetPortLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);

    /// <summary>
    /// Sets the style of the given port. The port must belong to this node.
    /// </summary>
    void SetPortStyle([NotNull] IPort port, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
  }

  /// <summary>
  /// Configuration object for <see cref="ITableRow"/> and <see cref="ITableColumn"/> instances.
  /// </summary>
  /// <seealso cref="ITable.RowDefaults"/>
  /// <seealso cref="ITable.ColumnDefaults"/>
  public interface IStripeDefaults {

    /// <summary>
    /// Gets/Sets the insets of a stripe.
    /// The insets specify the outer boundary of a row/column in relation to its inner boundaries.
    /// </summary>
    /// <value>The new insets.</value>
    /// <seealso cref="ITable.RowDefaults"/>
    /// <seealso cref="ITable.ColumnDefaults"/>
    InsetsD Insets { get; set; }

    /// <summary>
    /// Gets/Sets the size that is used when new stripes are created.
    /// </summary>
    /// <value>The new size.</value>
    /// <seealso cref="ITable.RowDefaults"/>
    /// <seealso cref="ITable.ColumnDefaults"/>
    double Size { get; set; }

    /// <summary>
    /// Gets/Sets the minimal, and default size for new stripes.
    /// </summary>
    /// <value>The new value.</value>
    double MinimumSize { get; set; }

    /// <summary>
    /// Gets/Sets the style that is used for stripes that are newly created with this configuration.
    /// </summary>
    /// <value>The new style for this row.</value>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style { get; set; }
    
    /// <summary>
    /// Gets/Sets whether the style is shared by all new stripes created with this configuration, unless explicitly specified otherwise.
    /// </summary>
    /// <value>The new value.</value>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a new stripe. Whether it returns Style itself or a copy depends on
    /// ShareStyleInstance.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.INodeStyle CreateStripeStyle();

    /// <summary>
    /// Gets the label configuration that is used for new rows and columns.
    /// </summary>
    /// <value>The new configuration.</value>
    [NotNull]
    ILabelDefaults Labels { get; set; }
  }
}
