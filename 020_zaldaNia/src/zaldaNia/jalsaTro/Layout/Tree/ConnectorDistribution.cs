/*
 * None is declared last but holds zero, so it is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum ConnectorDistribution : sbyte {
		PortConstraint = 1,
		DistributedNorth = 2,
		DistributedSouth = 3,
		DistributedEast = 4,
		DistributedWest = 5,
		None = 0
	}
}
