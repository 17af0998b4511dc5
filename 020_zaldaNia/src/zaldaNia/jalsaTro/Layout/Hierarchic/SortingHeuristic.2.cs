/*
 * Chooses Barycenter (0) or Median (1), stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum SortingHeuristic : sbyte
	{
		Barycenter,
		Median
	}
}
