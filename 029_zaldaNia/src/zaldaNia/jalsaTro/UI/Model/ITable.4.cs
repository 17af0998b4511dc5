using System.ComponentModel;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// A table that consists of rows and columns.
  /// </summary>
  public interface ITable : zaldaNia.Support.ILookup {

    /// <summary>
    /// Gets or sets the insets of the table.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    InsetsD Insets { get; set; }

    /// <summary>
    /// Gets or sets the location of the table relative to its owner.
    /// </summary>
    [DefaultValue(typeof(PointD), "0,0")]
    PointD RelativeLocation { get; set; }

    /// <summary>
    /// Gets the layout of the table.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Geometry.IRectangle Layout { get; }

    /// <summary>
    /// Gets or sets the defaults for new rows.
    /// </summary>
    [NotNull]
    IStripeDefaults RowDefaults { get; set; }

    /// <summary>
    /// Gets or sets the defaults for new columns.
    /// </summary>
    [NotNull]
    IStripeDefaults ColumnDefaults { get; set; }

    /// <summary>
    /// Gets the root row of the table.
    /// </summary>
    [NotNull]
    ITableRow RootRow { get; }

    /// <summary>
    /// Gets the root column of the table.
    /// </summary>
    [NotNull]
    ITableColumn RootColumn { get; }

    #region Label support

    /// <summary>
    /// Adds a label to this instance.
    /// </summary>
    /// <param name="labelModelParameter"> The parameter that specifies the position of the label.</param>
    /// <param name="style">The style of this label.</param>
    /// <param name="text">The text of the label.</param>
    /// <param name="preferredSize">The preferred size of the label.</param>
    /// <param name="tag">A user tag for data storage.</param>
    /// <param name="item">The item to add the label to.</param>
    /// <returns>The instance of the label.</returns>
    /// <seealso cref="ILabelOperations.AddLabel(ILabelModelParameter,zaldaNia.jalsaTro.UI.Drawing.ILabelStyle,string,SizeD,object)"/>
    [NotNull]
    ILabel AddLabel([NotNull] IStripe item, [NotNull]ILabelModelParameter labelModelParameter, [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [NotNull]string text, SizeD preferredSize, object tag);

    /// <summary>
    /// Adjusts the text of the given label and notifies all listeners that the label has changed.
    /// </summary>
    /// <param name="label">The label to change the text for.</param>
    /// <param name="text">The new text for the label.</param>
    void ChangeLabelText([NotNull] ILabel label, [NotNull]string text);


    /// <summary>
    /// Removes the given label.
    /// </summary>
    /// <param name="label">The <see cref="ILabel"/> to remove.</param>
    void Remove([NotNull] ILabel label);

    /// <summary>
    /// Notifies the instance that the preferred size of the label has changed.
    /// </summary>
    /// <param name="label">The label to change the preferred size for.</param>
    /// <param name="preferredSize">The new preferred size for the label.</param>
    void ChangeLabelPreferredSize([NotNull] ILabel label, SizeD preferredSize);

    /// <summary>
    /// Assigns a new label model parameter to the given label and notifies listeners through
    /// LabelChanged. The parameter should support the label, see ILabelModelParameter.Supports.
    /// </summary>
    void ChangeLabelParameter([NotNull] ILabel label, [NotNull]ILabelModelParameter parameter);

    /// <summary>
    /// Assigns a new style for the given <see cref="ILabel"/> and notifies all listeners that the label has changed.
    /// </summary>
    /// <param name="label">The label to change the style for.</param>
    /// <param name="style">The new style for the label.</param>
    void SetStyle([NotNull] ILabel label, [NotNull]zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);

    /// <summary>
    /// Raised after AddLabel has added a label to a stripe of this table.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<ILabel> LabelAdded;
    /// <summary>
    /// Raised after Remove(ILabel) has taken a label out of the table.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<ILabel> LabelRemoved;
    /// <summary>
    /// Raised when the text, preferred size, parameter or style of a label changes.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<ILabel> LabelChanged;

    #endregion

    #region Row and column related methods

    /// <summary>
    /// Creates a <see cref="ITableRow"/> and registers it in this instance.
    /// </summary>
    /// <param name="owner">The row that should become the actual parent of the new row.</param>
    /// <param name="index">The list position of the row among its siblings.</param>
    /// <param name="height">The height of the row.</param>
    /// <param name="minHeight">The minimum height of the new row.</param>
    /// <param name="insets">The insets of the new row.</param>
    /// <param name="style">The style for the new row.</param>
    /// <param name="tag">A storage for custom data.</param>
    /// <returns>The reference to the new row.</returns>
    [NotNull]
    ITableRow AddRow([NotNull] ITableRow owner, int index, double height, double minHeight, InsetsD insets,
                   [NotNull]zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [CanBeNull]object tag);

    /// <summary>
    /// Creates a <see cref="ITableColumn"/> and registers it in this instance.
    /// </summary>
    /// <param name="owner">The column that should become the actual parent of the new column.</param>
    /// <param name="index">The list position of the column among its siblings.</param>
    /// <param name="width">The width of the column.</param>
    /// <param name="minWidth">The minimum width of the new column.</param>
    /// <param name="insets">The insets of the new column.</param>
    /// <param name="style">The style for the new column.</param>
    /// <param name="tag">A storage for custom data.</param>
    /// <returns>The reference to the new column.</returns>
    [NotNull]
    ITableColumn AddColumn([NotNull] ITableColumn owner, int index, double width, double minWidth, InsetsD insets,
                         [NotNull]zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [CanBeNull]object tag);

    /// <summary>
    /// Raised after AddRow or AddColumn has registered a new stripe.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<IStripe> StripeCreated;

    /// <summary>
    /// Raised after Remove(IStripe) has taken a stripe out of the table.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<IStripe> StripeRemoved;


    /// <summary>
    /// Adjusts the size of the given row or column.
    /// </summary>
    /// <param name="stripe">The row or column to change the size of.</param>
    /// <param name="newSize">The new height(for a row) or width(for a column) of the row or column.</param>
    void SetStripeSize([NotNull] IStripe stripe, double newSize);

    /// <summary>
    /// Sets a new minimum size for the given row or column.
    /// </summary>
    /// <param name="stripe">The row or column to change the minimum size of.</param>
    /// <param name="minimumSize">The new minimum size.</param>
    void SetStripeMinimumSize([NotNull] IStripe stripe, double minimumSize);

    /// <summary>
    /// Causes the given stripe to change its insets.
    /// </summary>
    /// <param name="stripe">The stripe to change the insets of.</param>
    /// <param name="insets">The new insets of the stripe.</param>
    void SetStripeInsets([NotNull] IStripe stripe, InsetsD insets);

    /// <summary>
    /// Assigns a new style for the given row or column.
    /// </summary>
    /// <param name="stripe">The row or column.</param>
    /// <param name="style">The new style.</param>
    void SetStyle([NotNull] IStripe stripe, [NotNull]zaldaNia.jalsaTro.UI.Drawing.INodeStyle style);

    /// <summary>
    /// Occurs when a row or column has been resized or the style changed using one of the <code>Set()</code> methods.
    /// </summary>
    event zaldaNia.Canvas.Model.ItemEventHandler<IStripe> StripeChanged;

    /// <summary>
    /// Changes the parent of the given row.
    /// </summary>
    /// <param name="owner">The new parent of the row.</param>
    /// <param name="row">The row to move.</param>
    /// <param name="index">The new index of the row.</param>
    void SetParent([NotNull] ITableRow owner, [NotNull] ITableRow row, int index);

    /// <summary>
    /// Changes the parent of the given column.
    /// </summary>
    /// <param name="owner">The new parent of the column.</param>
    /// <param name="column">The column to move.</param>
    /// <param name="index">The new index of the column.</param>
    void SetParent([NotNull] ITableColumn owner, [NotNull] ITableColumn column, int index);

    /// <summary>
    /// Removes the specified stripe from this table.
    /// </summary>
    /// <param name="stripe">The stripe to remove.</param>
    void Remove([NotNull] IStripe stripe);
    #endregion
  }
}
