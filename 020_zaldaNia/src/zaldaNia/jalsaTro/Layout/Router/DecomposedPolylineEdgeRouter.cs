using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Determines which edges are routed.
	/// </summary>
	public enum Scope : sbyte
	{
		/// <summary>
		/// Routes all edges.
		/// </summary>
		All = 0,
		/// <summary>
		/// Routes a subset of the edges.
		/// </summary>
		Subset = 1
	}

	/// <summary>
	/// Spaced as 0, 2 and 4 but not marked [Flags]. Combined values have no names.
	/// </summary>
	public enum RoutingScope : sbyte
	{
		RouteAllEdges = 0,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4
	}

	/// <summary>
	/// Prefermiddle is 2 and Balanced is 3, so declaration order does not match numeric order.
	/// </summary>
	public enum RouteStrategy : sbyte
	{
		Adhoc = 0,
		Shortpath = 1,
		Balanced = 3,
		Prefermiddle = 2
	}

	/// <summary>
	/// Both equals Vertical | Horizontal numerically (1 | 2 = 3), even though the enum lacks
	/// [Flags].
	/// </summary>
	public enum AxisSelection : sbyte {
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3
	}


	/// <summary>
	/// (no comment needed)
	/// </summary>
	public enum LineOrientation : sbyte {
		Vertical = 0,
		Horizontal = 1
	}
}
