/*
 * Uses the values 0, 2 and 4; 1 and 3 name no scope.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RoutingScope : sbyte
	{
		RouteAllEdges = 0,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4
	}
}
