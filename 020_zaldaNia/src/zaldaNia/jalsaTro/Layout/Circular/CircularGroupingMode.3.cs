using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
namespace zaldaNia.jalsaTro.Layout.Circular
{
	/// <summary>
	/// Defines how to compute a circular layout for particular components.
	/// </summary>
	public enum CircularGroupingMode: sbyte
	{
		/// <summary>
		/// With this option set the biconnected components are arranged
		/// using their separated blocks cut vertices tree.
		/// </summary>
		BccCompact = 0,
		/// <summary>
		/// With this option set the biconnected components are arranged separated
		/// from each other.
		/// </summary>
		BccIsolated = 1,
		/// <summary>With this option set the nodes of custom input groups
		/// are arranged on circles around the group centers. The whole group structure
		/// is arranged like a tree</summary>
		CircularCustomGroups = 2,
		/// <summary>
		/// The last value, 3. The values above are documented.
		/// </summary>
		SingleCycle = 3
	}
}
