/*
 * Scope values 0, 2 and 4, with RouteAllEdges at zero.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RoutingScope : sbyte
	{
		RouteAllEdges,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4
	}
}
