using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The layer distancer's adaptive edge distance: two neighbouring bend nodes of a layer (two
	/// edges passing through it) keep the minimum distance given; for any other pair it gives no
	/// result (0), and the node distance calculator decides.
	/// </summary>
	internal sealed class LayerSpacingCalculator
	{
		private double minimumDistance;

		internal void SetMinimumDistance(double distance)
		{
			minimumDistance = distance;
		}

		internal void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}

		internal double GetSwapCost(LayoutGraph graph, ILayer layer, IItemDataProvider ldp, Node left, Node right)
		{
			if (left == null || right == null)
			{
				return 0.0;
			}
			INodeInfo leftInfo = ldp.GetNodeData(left);
			INodeInfo rightInfo = ldp.GetNodeData(right);
			if (leftInfo != null && rightInfo != null && leftInfo.Type == NodeKind.Bend && rightInfo.Type == NodeKind.Bend)
			{
				return minimumDistance;
			}
			return 0.0;
		}

		internal void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}
	}
}
