/*
 * Selects Predecessor (1), Successor (2) or Both (3); zero has no name.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public enum NeighborDirection : sbyte
	{
		Predecessor = 1,
		Successor,
		Both
	}
}
