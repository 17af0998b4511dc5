/*
 * Two int-backed styles; Plain holds zero and is therefore the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum BusRoutingStyle {
		Plain = 0,
		Orthogonal = 1
	}
}
