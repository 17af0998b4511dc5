/*
 * Which neighbours to take; Both is 3, the bitwise union of Predecessor and Successor.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public enum NeighborDirection: sbyte
	{
		Predecessor = 1,
		Successor = 2,
		Both = 3
	}
}
