using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

	/// <summary>
	/// The common interface for the GroupNodeStyle and TableNode accessors.
	/// </summary>
	public interface ITableNode : INodeBase {

		/// <summary>
		/// Retrieves the owner of this group or column.
		/// </summary>
		[CanBeNull]
		ITableNode Owner { get; }

		/// <summary>
		/// Retrieves the columns of this row.
		/// </summary>
		[NotNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		IEnumerable<ITableNode> Columns { get; }
	}
}
