/*
 * Two int-backed styles; Plain holds zero, the same numbering as BusRoutingStyle.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum EdgeRoutingStyle {
		Plain = 0,
		Orthogonal = 1
	}
}
