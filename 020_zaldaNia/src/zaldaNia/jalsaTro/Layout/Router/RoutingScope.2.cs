/*
 * The values are 0, 2 and 4; the values 1 and 3 name no member.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
	public enum RoutingScope : sbyte {
		RouteAllEdges = 0,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4
	}
}
