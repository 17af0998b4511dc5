/*
 * Values are 0, 1 and an explicit 4, so 2 and 3 have no name.
 */
namespace zaldaNia.Layout.Router
{
	public enum Scope : sbyte
	{
		RouteAllEdges,
		RouteAffectedEdges,
		RouteEdgesAtAffectedNodes = 4
	}
}
