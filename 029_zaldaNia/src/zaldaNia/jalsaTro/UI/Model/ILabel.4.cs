/*
 * Read-only view of a label; it has only getters, so text, size, style and parameter change
 * through the setters of IGraph or ILabelManager.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The basic interface for labels.
	/// </summary>
	public interface ILabel : IModelItem {

		[NotNull]
		IAnchor Layout { get; }

		[NotNull]
		ILabelStyle Style { get; }

		zaldaNia.Canvas.Geometry.Structs.SizeD PreferredSize { get; }

		/// <summary>
		/// Owner, unlike the other references here, carries no NotNull mark.
		/// </summary>
		ILabelOwner Owner { get; }

		[NotNull]
		string Text { get; }

		[NotNull]
		ILabelModelParameter LabelModelParameter { get; }
	}
}
