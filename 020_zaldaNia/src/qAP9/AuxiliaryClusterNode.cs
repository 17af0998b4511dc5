namespace qAP9
{
	/// <summary>
	/// A cluster node that has a graph node assigned.
	/// </summary>
	internal class AuxiliaryClusterNode : ClusterNode
	{
		private readonly rAp6 node;

		internal AuxiliaryClusterNode(int circleIndex, int order, rAp6 node) : base(order, circleIndex)
		{
			this.node = node;
		}

		internal virtual rAp6 getNode()
		{
			return node;
		}
	}
}
