/*
 * Sparse sbyte codes 0, 2 and 4 choose which edges get routed.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RouteScope : sbyte
	{		
		RouteAllEdges = 0, 
		RouteSelectedEdges = 2, 	
		RouteEdgesAtSelectedNodes = 4
	}
}
