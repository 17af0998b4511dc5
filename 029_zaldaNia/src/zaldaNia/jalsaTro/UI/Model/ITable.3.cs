using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// An <see cref="ITable"/> assembles a complete table that hosts tabular data.
	/// </summary>
	public interface ITable : ILookupSource
	{ 
		/// <summary>
		/// Gets access to the insets of this table instance.
		/// </summary>
		[DefaultValue(typeof (InsetsD), "0")]
		InsetsD Insets { get; set; }

		/// <summary>
		/// Gets the relative position.
		/// </summary>
		[DefaultValue(typeof (PointD), "0,0")]
		PointD RelativeLocation { get; set; }

		/// <summary>
		/// Gives access to this instance's layout.
		/// </summary>
		[NotNull]
		IRectangle Layout { get; }

		/// <summary>
		/// Defines the default row assigned to new rows.
		/// </summary>
		[NotNull]
		IGroupNodeDefaults RowDefaults { get; set; }
		
		/// <summary>
		/// Defines the default column assigned to new columns.
		/// </summary>
		[NotNull]
		IGroupNodeDefaults ColumnDefaults { get; set; }

		/// <summary>
		/// The owner of all top-level rows.
		/// </summary>
		/// <remarks>
		/// This instance represents an invisible row that is at the top of the row hierarchy.
		/// This is the parent of all top-level rows in an <see cref="ITable"/> instance.
		/// </remarks>
		[NotNull]
		IRow RootRow { get; }

		/// <summary>
		/// The owner of all top-level columns.
		/// </summary>
		/// <remarks>
		/// This instance represents an invisible column that is at the top of the column hierarchy.
		/// This is the parent of all top-level column in an <see cref="ITable"/> instance.
		/// </remarks>
		[NotNull]
		IColumn RootColumn { get; }
	
		/// <summary>
		/// Adds a label to a row or column.
		/// </summary>
		/// <remarks>
		/// The new label will be assigned default Label layout parameters. To create a customized label
		/// assign a <see cref="ILabelModelParameter"/> instance provided by an <see cref="ILabelModel"/>
		/// (e.g. from <see cref="ILabelModel.CreateDefaultParameter()"/>).
		/// </remarks>
		/// <param name="item">The item.</param>
		/// <param name="labelModelParameter">The Label location parameter of the label.</param>
		/// <param name="style">The Label style of the Label</param>
		/// <param name="text">The Text of the Label</param>
		/// <param name="preferredSize">The preferred size of this instance</param>
		/// <param name="tag">The tag of the <see cref="ILabel"/> instance. May be <code>null</code>.</param>
		/// <returns></returns>
		[NotNull]
		ILabel AddLabel([NotNull] IStripe item, [NotNull] ILabelModelParameter labelModelParameter,
		                [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, object tag );

		/// <summary>
		/// Sets the text of a given label.
		/// </summary>
		void SetLabelText( [NotNull] ILabel label, [NotNull] string text );

		/// <summary>
		/// Removes a given label from this table.
		/// </summary>
		void Remove( [NotNull] ILabel label );

		/// <summary>
		/// Sets the preferred size of a give label.
		/// </summary>
		void SetLabelPreferredSize([NotNull]  ILabel label, SizeD preferredSize );

		/// <summary>
		/// Sets the label model parameter of a given label.
		/// </summary>
		void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter );

		/// <summary>
		/// Sets the Label style of a given Label.
		/// </summary>
		void SetStyle([NotNull]  ILabel label, [NotNull]  ILabelStyle style );


		// --- Label events ---

		/// <summary>
		/// Event fired when a new Label <code>label</code> is added to <code>this</code> instance.
		/// </summary>
		event SelectionChangedHandler<ILabel> LabelAdded;

		/// <summary>
		/// Event fired when an existing Label <code>label</code> is removed from <code>this</code> instance.
		/// </summary>
		event SelectionChangedHandler<ILabel> LabelRemoved;

		/// <summary>
		/// Event fired when an existing Label <code>label</code> is changed for <code>this</code> instance.
		/// </summary>
		event SelectionChangedHandler<ILabel> LabelChanged;
		

		//--- Row Creation/Modification/Deletion ---

		/// <summary>
		/// Creates a new <see cref="IRow"/> instance with the given parameter and adds it to this instance.
		/// </summary>
		/// <remarks>
		///  By default <code>height</code> must be equal or greater than
		/// <code>minHeight</code>. If proportional layout flag is set to <code>true</code>
		/// <code>height</code> will be interpreted as weight (a real number).
		/// </remarks>
		/// <param name="owner">The owner of the new row.</param>
		/// <param name="index">The position of the new row.</param>
		/// <param name="height">The height of the new row.</param>
		/// <param name="minHeight">The minimum height of the new row.</param>
		/// <param name="insets">The insets of the new row.</param>
		/// <param name="style">The style of the new row.</param>
		/// <param name="tag">The tag of the new row.</param>
		[NotNull]
		IRow AddRow([NotNull] IRow owner, int index, double height, double minHeight, InsetsD insets, [NotNull] INodeStyle style, [CanBeNull] object tag );

		/// <summary>
		/// Creates a new <see cref="IColumn"/> instance with the given parameter and adds it to this instance.
		/// </summary>
		/// <remarks>
		///  By default <code>width</code> must be equal or greater than
		/// <code>minWidth</code>. If proportional layout flag is set to <code>true</code>
		/// <code>width</code> will be interpreted as weight (a real number).
		/// </remarks>
		/// <param name="owner">The owner of the new column.</param>
		/// <param name="index">The position of the new column.</param>
		/// <param name="width">The width of the new column.</param>
		/// <param name="minWidth">The minimum width of the new column.</param>
		/// <param name="insets">The insets of the new column.</param>
		/// <param name="style">The style of the new column.</param>
		/// <param name="tag">The tag of the new column</param>
		[NotNull]
		IColumn AddColumn([NotNull] IColumn owner, int index, double width, double minWidth, InsetsD insets, [NotNull] INodeStyle style, [CanBeNull] object tag );
		
		// --- Stripe Events ---

		/// <summary>
		/// Event fired when a new stripe is added to this instance.
		/// </summary>
		event SelectionChangedHandler<IStripe> StripeCreated;

		/// <summary>
		/// Event fired when an existing stripe was removed from this instance.
		/// </summary>
		event SelectionChangedHandler<IStripe> StripeRemoved;

		/// <summary>
		/// Resizes an existing item.
		/// </summary>
		void SetSize([NotNull] IStripe stripe, double newSize );

		/// <summary>
		/// Sets the minimum height of a row or column.
		/// </summary>
		void SetStripeMinimumSize([NotNull] IStripe stripe, double minimumSize );

		/// <summary>
		/// Sets the padding of a row or column.
		/// </summary>
		void SetStripeInsets([NotNull] IStripe stripe, InsetsD insets );

		/// <summary>
		/// Assigns a new <see cref="INodeStyle"/>
		/// </summary>
		void SetStyle([NotNull] IStripe stripe, [NotNull] INodeStyle style );

		/// <summary>
		/// Event fired when ever a row or column change occurs.
		/// </summary>
		event SelectionChangedHandler<IStripe> StripeChanged;

		// --- miscellaneous methods ---

		/// <summary>
		/// Sets or changes the parent hierarchy of a row.
		/// </summary>
		void SetParent([NotNull] IRow owner, [NotNull] IRow row, int index );

		/// <summary>
		/// Sets or changes the parent hierarchy of a column.
		/// </summary>
		void SetParent([NotNull] IColumn owner, [NotNull] IColumn column, int index);

		/// <summary>
		/// Removes the give stripe from the table. 
		/// </summary>
		void Remove([NotNull] IStripe stripe );
	}
}
