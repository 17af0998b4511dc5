using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Edits a node, its ports and its labels.
	/// </summary>
	public interface INodeEditor : ILabelManager {

		/// <summary>
		/// Sets the style of the node.
		/// </summary>
		void SetStyle(INodeStyle nodeStyle);

		/// <summary>
		/// Changes the bounds of the node.
		/// </summary>
		void SetNodeBounds(RectD bounds);

		/// <summary>
		/// Changes the location parameter of the given port.
		/// </summary>
		void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);

		/// <summary>
		/// Changes the style of the given port.
		/// </summary>
		void SetPortStyle([NotNull] IPort port, [NotNull] IPortStyle portStyle);
	}
}
