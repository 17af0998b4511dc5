using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Organic
{

	/// <summary>
	/// Determines the initial placement of the nodes.
	/// </summary>
	public enum InitialPlacement : sbyte
	{
		/// <summary>
		/// Ignores the initial coordinates contained in the graph.
		/// Instead, generates random coordinates.
		/// </summary>
		Random = 0,

		/// <summary>
		/// Ignores the initial coordinates contained in the graph.
		/// Instead, puts all vertices onto the origin.
		/// </summary>
		Zero = 1,

		/// <summary>
		/// Uses the initial coordinates contained in the graph.
		/// </summary>
		AsIs = 2
	}



	/// <summary>
	///  Options to specify how node intersections are handled. 
	/// </summary>
	public enum NodeIntersectionMode : sbyte
	{
		/// <summary>
		/// Intersection with the enclosing box of the nodes.
		/// </summary>
		IntersectionBox = 0,

		/// <summary>
		/// The node center
		/// </summary>
		NodeCenter = 1,

		/// <summary>
		/// Place to minimizie move of node
		/// </summary>
		LessMovement = 2
	}

}
