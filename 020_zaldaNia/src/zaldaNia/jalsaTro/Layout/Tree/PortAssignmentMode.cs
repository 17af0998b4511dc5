namespace zaldaNia.jalsaTro.Layout.Tree{public enum PortAssignmentMode:sbyte{None,PortConstraint,DistributedNorth,DistributedSouth,DistributedEast,DistributedWest}}
