/*
 * Declares the table model: rows nest under a root row and columns under a root column, and each
 * stripe carries a size, minimum size, insets, style and labels. Rows and columns are created with
 * AddRow and AddColumn under an owner at an index, moved with SetParent, and removed with Remove.
 * Stripe and label changes go through the table's setters, and events report creation, removal and
 * change.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support;
using System.ComponentModel;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface ITable : ILookupSource
    {
        /// <summary>
        /// DefaultValue marks zero insets as the default, so designers and serializers treat that
        /// value as unchanged.
        /// </summary>
        [DefaultValue(typeof(InsetsD), "0")]
        InsetsD Insets
        {
            get;
            set;
        }

        /// <summary>
        /// The default relative location is the origin, written as "0,0".
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        PointD RelativeLocation
        {
            get;
            set;
        }

        [NotNull]
        IRectangle Layout { get; }

        /// <summary>
        /// New rows and new columns draw on separate defaults, and both are non-null.
        /// </summary>
        [NotNull]
        IGroupNodeDefaults RowDefaults { get; set; }

        [NotNull]
        IGroupNodeDefaults ColumnDefaults { get; set; }

        /// <summary>
        /// <b>Note:</b> don't explicitly change the layout of the returned row as it will might be inconsistent with the model
        /// of this marker container model. Use remove() and add() instead!
        /// </summary>
        [NotNull]
        TableRow RootRow { get; }

        /// <summary>
        /// Root of the column tree; new columns are added beneath it or its descendants through
        /// AddColumn.
        /// </summary>
        [NotNull]
        TableColumn RootColumn { get; }

        /// <summary>
        /// The table's label API mirrors IGraph's, except that labels belong to stripes.
        /// </summary>
        [NotNull]
        ILabel AddLabel([NotNull] IStripe item, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, 
          [NotNull] string text, SizeD preferredSize, object tag);

        void SetLabelText([NotNull] ILabel label, [NotNull] string text);
        void Remove([NotNull] ILabel label);

        void SetLabelPreferredSize([NotNull] ILabel label, SizeD preferredSize);
        void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
        void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);
        event SelectionChangedHandler<ILabel> LabelAdded;
        event SelectionChangedHandler<ILabel> LabelRemoved;
        event SelectionChangedHandler<ILabel> LabelChanged;

        /// <summary>
        /// Inserts a row at index among owner's children with the given height, minimum height,
        /// insets and style; tag may be null.
        /// </summary>
        [NotNull]
        TableRow AddRow([NotNull] TableRow owner, int index, double height, double minHeight, InsetsD insets,
          [NotNull] INodeStyle style, [CanBeNull] object tag);

        /// <summary>
        /// Inserts a column the same way, using width and minimum width.
        /// </summary>
        [NotNull]
        TableColumn AddColumn([NotNull] TableColumn owner, int index, double width, double minWidth, InsetsD insets,
          [NotNull] INodeStyle style, [CanBeNull] object tag);

        event SelectionChangedHandler<IStripe> StripeCreated;
        event SelectionChangedHandler<IStripe> StripeRemoved;
        /// <summary>
        /// Stripe setters take IStripe, so one method serves both rows and columns.
        /// </summary>
        void SetStripeSize([NotNull] IStripe stripe, double newSize);
        void SetStripeMinimumSize([NotNull] IStripe stripe, double minimumSize);
        void SetStripeInsets([NotNull] IStripe stripe, InsetsD insets);
        void SetStyle([NotNull] IStripe stripe, [NotNull] INodeStyle style);

        event SelectionChangedHandler<IStripe> StripeChanged;

        /// <summary>
        /// Reparents a stripe to owner at index; the typed overloads keep rows under rows and
        /// columns under columns.
        /// </summary>
        void SetParent([NotNull] TableRow owner, [NotNull] TableRow row, int index);
        void SetParent([NotNull] TableColumn owner, [NotNull] TableColumn column, int index);
        /// <summary>
        /// Removes a stripe; the same method name is overloaded above to remove labels.
        /// </summary>
        void Remove([NotNull] IStripe stripe);
    }
}
