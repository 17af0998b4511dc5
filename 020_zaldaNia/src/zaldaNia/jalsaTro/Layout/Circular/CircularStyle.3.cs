using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
namespace zaldaNia.jalsaTro.Layout.Circular
{
	/// <summary>
	/// Enumeration of available options how to compute the circles on which
	/// the nodes are placed.
	/// </summary>
	public enum CircularStyle: sbyte
	{
		/// <summary>With this option set, the nodes are placed on a circle.</summary>
		Cycle = 0,
		/// <summary>
		/// With this option set, all nodes are placed on a concentric
		/// minimal circle like the rings of a disk chart.
		/// </summary>
		Disk = 1,
		/// <summary>
		/// With this option set, the nodes are placed on circles like the rings of a disk chart.
		/// The centers of the circles are selected to be within the given graph.
		/// </summary>
		Organic = 2
	}
}
