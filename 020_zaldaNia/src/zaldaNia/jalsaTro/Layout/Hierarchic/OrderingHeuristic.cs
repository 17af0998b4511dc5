using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// This enumeration represents the positioning policy of the placer.
	/// </summary>
	public enum OrderingHeuristic: sbyte
	{
		/// <summary>
		/// This policy specifies placement using the barycenter heuristics.
		/// </summary>
		Barycenter = 0,
		/// <summary>
		/// This policy specifies placement using the median heuristics.
		/// </summary>
		Median = 1
	}
}
