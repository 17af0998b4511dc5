namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The ports of one node, by side (0 north, 1 east, 2 south, 3 west) in three groups each:
	/// those at the side's start (leading), in its middle (center) and at its end (trailing).
	/// </summary>
	internal sealed class NodePortPartitions
	{
		private readonly SidePortList[] leading = new SidePortList[4];

		private readonly SidePortList[] center = new SidePortList[4];

		private readonly SidePortList[] trailing = new SidePortList[4];

		private readonly double width;

		private readonly double height;

		internal NodePortPartitions(INodeLayout layout)
		{
			width = layout.Width;
			height = layout.Height;
			for (int side = 0; side < 4; side++)
			{
				leading[side] = new SidePortList(side, false, width, height);
				center[side] = new SidePortList(side, false, width, height);
				trailing[side] = new SidePortList(side, true, width, height);
			}
		}

		internal SidePortList GetLeadingPorts(int side)
		{
			return leading[side];
		}

		internal SidePortList GetCenterPorts(int side)
		{
			return center[side];
		}

		internal SidePortList GetTrailingPorts(int side)
		{
			return trailing[side];
		}

		/// <summary>The width for north and south, the height for east and west.</summary>
		internal double GetSideLength(int side)
		{
			return side == 0 || side == 2 ? width : height;
		}
	}
}
