using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Provides a set of layout properties of a node.
	/// </summary>
	public interface INodeTemplate {

		/// <summary>
		/// These are settable layout values, used as a template for the matching read-only members
		/// of INodeBase.
		/// </summary>
		InsetsD Insets { get; set; }

		double Size { get; set; }

		double MinimumSize { get; set; }

		[NotNull]
		ILabelDefaults Labels { get; set; }

		[NotNull]
		INodeStyle Style { get; set; }

		bool ShareStyleInstance { get; set; }

		/// <summary>
		/// Returns the style instance to apply, which depends on ShareStyleInstance.
		/// </summary>
		[NotNull]
		INodeStyle CreateStyle();
	}
}
