using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Common base interface of nodes.
	/// </summary>
	public interface INodeBase : ILabelOwner {

		/// <summary>
		/// Returns the insets of this owners's layout bounds.
		/// </summary>
		InsetsD Insets { get; }

		/// <summary>
		/// The layout bounds of the node; the insets above are measured inward from these bounds.
		/// </summary>
		[NotNull]
		IBounds Layout { get; }

		[NotNull]
		INodeStyle Style { get; }

		/// <summary>
		/// A single size value and a minimum rather than width and height.
		/// </summary>
		double Size { get; }

		double MinimumSize { get; }

		/// <summary>
		/// Null when the node has no parent group.
		/// </summary>
		[CanBeNull]
		ITableNode2 ParentGroup { get; }
	}
}
