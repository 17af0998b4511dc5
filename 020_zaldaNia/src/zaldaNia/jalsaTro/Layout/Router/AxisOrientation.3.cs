/*
 * Two sbyte-backed orientations; Vertical holds zero and is therefore the default.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
	public enum AxisOrientation : sbyte {
		Vertical = 0,
		Horizontal = 1
	}
}
