using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Specifies the layout settings of the orthogonal layout.
	/// </summary>
	public enum OrthogonalMode : sbyte
	{
		/// <summary>
		/// No additional settings. 
		/// </summary>
		Normal = 0,

		/// <summary>
		/// This option tries to generate a separate port for every edge that connects to a node.
		/// </summary>
		Uniform = 1,

		/// <summary>
		/// This option tries to use one pair of orthogonal edges for all edges that connects two boxes.
		/// </summary>
		Box = 2,

		/// <summary>
		/// This option combines the properties of the other modes.
		/// </summary>
		Mixed = 3,

		/// <summary>
		/// This option uses a tree-based approach.
		/// </summary>
		NormalTree = 4,

		/// <summary>
		/// This option also uses tree-based layouts and combines the properties of Box and NormalTree.
		/// </summary>
		FixedMixed = 5,

		/// <summary>
		/// This option uses everything that FixedMixed has to offer, but 
		/// tries to find exactly one pair of edges.  
		/// </summary>
		FixedBox = 6
	}
}
