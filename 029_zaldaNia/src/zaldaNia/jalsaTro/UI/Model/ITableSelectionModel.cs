using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This ISelectionModel implementation conceptually mimics a row and column hierarchy
	/// and at the same time behaves like a <see cref="IGraphSelection"/>.
	/// </summary>
	public interface ITableSelectionModel : ISelectionModel<IStripe>
	{
		/// <summary>
		/// A view on the rows contained in the inner <see cref="ISelectionModel{T}"/>.
		/// </summary>
		[NotNull]
		ISelectionModel<IRow> SelectedRows { get; }

		/// <summary>
		/// A view on the columns contained in the inner <see cref="ISelectionModel{T}"/>.
		/// </summary>
		[NotNull]
		ISelectionModel<IColumn> SelectedColumns { get; }

		/// <summary>
		/// Flag to determine if a mixed selection of rows and columns is allowed.
		/// </summary>
		/// <remarks>
		/// If <code>true</code> a mixed selection like two rows and two columns is allowed. If however <code>false</code> than
		/// all selected items need to either be rows or columns.
		/// </remarks>
		bool MixedSelectionAllowed { get; set; }

		/// <summary>
		/// Flag to determine if selection ranges that intersect a given other range.
		/// </summary>
		/// <remarks>
		/// This flag is used for both, row and column selection. If set to <code>true</code> an intersection
		/// of any row or column with any decendant or ancestor of any previous selected row or column (respectively)
		/// is allowed. If <code>false</code>
		/// no intersection is allowed.
		/// </remarks>
		bool CrossTableSelectionAllowed { get; set; }

		/// <summary>
		/// A view on all selected table stripes.
		/// </summary>
		/// <remarks>
		/// The collection returned provides incremental updates.
		/// </remarks>
		[NotNull]
		ModelCollection<IStripe> SelectedStripes { get; }
	}

}
