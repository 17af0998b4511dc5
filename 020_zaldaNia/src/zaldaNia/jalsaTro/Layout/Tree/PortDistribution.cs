/*
 * None is zero although it is declared last; the other values run from 1 to 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortDistribution : sbyte
	{
		PortConstraint = 1,
		DistributedNorth = 2,
		DistributedSouth = 3,
		DistributedEast = 4,
		DistributedWest = 5,
		None = 0
	}
}
