using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A row of a table: a stripe that the table creates, nests and lays out one below the other.
	/// </summary>
	public interface IRow : IStripe
	{
		/// <summary>
		/// The row that contains this row; null for the table's root row and a row that belongs to no table.
		/// </summary>
		[CanBeNull]
		IRow Owner { get; }

		/// <summary>
		/// The child rows of this row, top to bottom.
		/// </summary>
		[NotNull]
		IEnumerable<IRow> Rows { get; }
	}
}
