/*
 * Two sbyte-backed orientations: Vertical 0, Horizontal 1.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum Orientation : sbyte
	{
		Vertical,
		Horizontal
	}
}
