/*
 * Six modes: None, PortConstraint, then distribution on the North, South, East and West sides,
 * valued 2 to 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortAssignmentMode : sbyte
	{
		None,
		PortConstraint,
		DistributedNorth,
		DistributedSouth,
		DistributedEast,
		DistributedWest
	}
}
