namespace qAP9
{
	/// <summary>
	/// A cluster node without own order and circle.
	/// </summary>
	internal class EmptyClusterNode : ClusterNode
	{
		public EmptyClusterNode() : base(0, 0)
		{
		}
	}
}
