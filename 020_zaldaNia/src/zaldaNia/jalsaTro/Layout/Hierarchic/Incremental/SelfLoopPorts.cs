namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A node's self-loops as the port distributor places them: each loop leaves the node at the
	/// end of its north side (side 0, trailing) and comes back at the start of its east side
	/// (side 1, leading), so that it turns around the north-east corner.
	/// </summary>
	internal sealed class SelfLoopPorts
	{
		private readonly NodePortPartitions partitions;

		internal SelfLoopPorts(INodeLayout layout)
		{
			partitions = new NodePortPartitions(layout);
		}

		internal void Add(zaldaNia.jalsaTro.Algorithms.Edge loop)
		{
			partitions.GetTrailingPorts(0).AddLast(loop);
			partitions.GetLeadingPorts(1).AddLast(loop);
		}

		internal SidePortList GetLeadingPorts(int side)
		{
			return partitions.GetLeadingPorts(side);
		}

		internal SidePortList GetCenterPorts(int side)
		{
			return partitions.GetCenterPorts(side);
		}

		internal SidePortList GetTrailingPorts(int side)
		{
			return partitions.GetTrailingPorts(side);
		}
	}
}
