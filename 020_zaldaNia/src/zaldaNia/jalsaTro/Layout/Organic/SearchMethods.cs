using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Determines which nodes are laid out.
	/// </summary>
	public enum Scope : sbyte
	{
		/// <summary>
		/// The values do not follow declaration order: MainlySubset is 1 and Subset is 2. Compare
		/// by name, not by ordering of the underlying numbers.
		/// </summary>
		All = 0,
		Subset = 2,
		MainlySubset = 1
	}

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
	///  Options to specify how nodes are placed. 
	/// </summary>
	public enum PlacementMode : sbyte
	{
		/// <summary>
		/// A placement according to initial layout. 
		/// </summary>
		Layout = 0,

		/// <summary>
		/// A placement with respect to fixed nodes. 
		/// </summary>
		Fixed = 1,

		/// <summary>
		/// No placement is considered. 
		/// </summary>
		Ignore = 2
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

	/// <summary>
	/// (no comment needed)
	/// </summary>
	public enum SelectionMode : sbyte {
		/// <summary>
		/// Uses the same 0, 1 and 2 layout as Scope. All is 0, so an unset field selects
		/// everything.
		/// </summary>
		All = 0,
		MainlySelection = 1,
		OnlySelection = 2
	}
}
