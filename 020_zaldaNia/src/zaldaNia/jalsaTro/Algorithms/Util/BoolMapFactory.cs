namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Creates node and edge maps of flags backed by an array: an item's flag is the element at its index,
	/// so the array must be as long as the graph has nodes or edges. They are <see cref="MapFactory"/>'s index maps.
	/// </summary>
	public static class BoolMapFactory
	{
		public static INodeMap CreateNodeMap(bool[] data)
		{
			return MapFactory.CreateIndexNodeMap(data);
		}

		public static IEdgeMap CreateEdgeMap(bool[] data)
		{
			return MapFactory.CreateIndexEdgeMap(data);
		}
	}
}
