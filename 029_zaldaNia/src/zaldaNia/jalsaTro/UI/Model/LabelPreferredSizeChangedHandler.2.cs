/*
 * Delegate signature for a label resize, passing its previous preferred size.
 */
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
	public delegate void LabelPreferredSizeChangedHandler( ILabel label, SizeD oldPreferredSize );
}
