using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// Determines which overlaps are given priority during labeling.
	/// </summary>
	public enum OverlapCriterion : sbyte
	{
		/// <summary>
		/// Gives about the same priority to all aesthetical criteria.
		/// </summary>
		Balanced = 0,

		/// <summary>
		/// Gives highest priority to node overlaps.
		/// </summary>
		NodeOverlap = 1,

		/// <summary>
		/// Gives highest priority to label overlaps.
		/// </summary>
		LabelOverlap = 2,

		/// <summary>
		/// Gives highest priority to edge overlaps.
		/// </summary>
		EdgeOverlap = 3,


		/// <summary>
		/// No overlap is given priority.
		/// </summary>
		None = 4
	}
}
