/*
 * Declares an editor for one node that changes its style, bounds, port location parameters and
 * port styles, and through ILabelContainer its labels.
 */
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface INodeEditor : ILabelContainer
	{
		/// <summary>
		/// The node style parameter carries no NotNull annotation, unlike the port arguments below.
		/// </summary>
		void SetStyle(INodeStyle nodeStyle);
		void SetBounds(RectD bounds);
		void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);
		void SetPortStyle([NotNull] IPort port, [NotNull] IPortStyle portStyle);
	}
}
