/*
 * None is 0 and PortConstraint is 1; the distributed sides follow as 2 to 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortConstraintKind : sbyte
	{
		PortConstraint = 1,
		DistributedNorth,
		DistributedSouth,
		DistributedEast,
		DistributedWest,
		None = 0
	}
}
