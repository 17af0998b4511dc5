using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The room a node asks for on its west (first) and east (second) side within its layer. The
	/// hierarchic core registers a node map under each key for its run, the group layering fills
	/// them (half a port width around a proxy, the space of the edges at a group's border), and the
	/// layer distancer keeps two neighbours at least the left one's east and the right one's west
	/// room apart.
	/// </summary>
	public class SequenceConstraintCalculator : ISequenceCostProvider
	{
		public static readonly object FirstDpKey = "y.layout.hierarchic.incremental.SequenceConstraintCalculator.WEST_DISTANCE_DPKEY";

		public static readonly object SecondDpKey = "y.layout.hierarchic.incremental.SequenceConstraintCalculator.EAST_DISTANCE_DPKEY";

		public static readonly object WestDistanceDpKey = FirstDpKey;

		public static readonly object EastDistanceDpKey = SecondDpKey;

		private IDataAccessor westDistances;

		private IDataAccessor eastDistances;

		public virtual void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			westDistances = graph.GetDataProvider(WestDistanceDpKey);
			eastDistances = graph.GetDataProvider(EastDistanceDpKey);
		}

		public virtual double GetSwapCost(LayoutGraph graph, ILayer layer, IItemDataProvider ldp, Node left, Node right)
		{
			double distance = 0;
			if (left != null && eastDistances != null)
			{
				distance += eastDistances.GetDouble(left);
			}
			if (right != null && westDistances != null)
			{
				distance += westDistances.GetDouble(right);
			}
			return distance;
		}

		public virtual void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			westDistances = null;
			eastDistances = null;
		}
	}
}
