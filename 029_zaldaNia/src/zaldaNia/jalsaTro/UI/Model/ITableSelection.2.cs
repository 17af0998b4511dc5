using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Labels;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// The selection model for the rows and columns of a table.
  /// </summary>
  public interface ITableSelection : ISelectionModel<IStripe> {

    /// <summary>
    /// Gets the selected rows.
    /// </summary>
    /// <value>The selected rows.</value>
    [NotNull]
    ISelectionModel<ITableRow> SelectedRows { get; }

    /// <summary>
    /// Gets the selected columns.
    /// </summary>
    /// <value>The selected columns.</value>
    [NotNull]
    ISelectionModel<ITableColumn> SelectedColumns { get; }

    /// <summary>
    /// Gets or sets whether rows and columns can be selected simultaneously.
    /// </summary>
    /// <value><see langword="true" /> if a mixed selection is allowed; otherwise, <see langword="false" />.</value>
    /// <seealso cref="ITableSelection.SelectedColumns" />
    /// <seealso cref="ITableSelection.SelectedRows" />
    bool MixedSelectionAllowed { get; set; }

    /// <summary>
    /// Gets or sets whether the items of this table and of a foreign table can be selected simultaneously, if the given foreign table is bound to this graph.
    /// </summary>
    /// <value><see langword="true" /> if a cross-table selection is allowed; otherwise, <see langword="false" />.</value>
    /// <seealso cref="IGraph" />
    /// <seealso cref="ITableSelection" />
    bool CrossTableSelectionAllowed { get; set; }

    /// <summary>
    /// Gets the stripe selection model.
    /// </summary>
    /// <value>The stripes.</value>
    [NotNull]
    ICompositeSelectionModel<IStripe> SelectedStripes { get; }

  }
}
