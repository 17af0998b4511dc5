using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A table column that represents a stripe.
	/// </summary>
	public interface IColumn : IStripe
	{
		/// <summary>
		/// The column that contains this column.
		/// </summary>
		[CanBeNull]
		IColumn Owner { get; }

		/// <summary>
		/// Gives access to all child columns of this column.
		/// </summary>
		[NotNull]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		IEnumerable<IColumn> Columns { get; }
	}
}
