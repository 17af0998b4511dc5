/*
 * Scope values are 0, 2 and 4; 1 and 3 are unused.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum EdgeRoutingScope : sbyte
	{
		RouteAllEdges = 0,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4,
	}
}
