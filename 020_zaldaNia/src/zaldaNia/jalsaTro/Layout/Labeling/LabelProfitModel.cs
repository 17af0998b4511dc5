using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// The profit of a label candidate as the conflict graph labeler weighs it: its label kind's weight times the
	/// worth of its spot along the edge (the default scorer) less its overlaps with nodes and edges (recorded while
	/// the conflicts are collected), with the boxes of the labels that keep their place, and its distance from its
	/// node or edge, each by its weight; mixed with a caller's own model by the given ratio. Written from its
	/// caller, ConflictGraphLabeler2.
	/// </summary>
	public class LabelProfitModel : IProfitModel
	{
		private readonly LabelItem[] labels;
		private readonly LayoutGraph graph;
		private readonly IProfitModel positionModel = new LabelPlacementScorer();
		private readonly HashMapping nodeOverlaps = new HashMapping();
		private readonly HashMapping edgeOverlaps = new HashMapping();
		private double nodeOverlapWeight, edgeOverlapWeight, labelOverlapWeight, nodeLabelWeight, edgeLabelWeight,
			distanceWeight, positionWeight;
		private IProfitModel customModel;
		private double customModelRatio;

		public LabelProfitModel(LabelItem[] labels, LayoutGraph graph)
		{
			this.labels = labels;
			this.graph = graph;
		}

		public virtual void SetNodeOverlapWeight(double weight) { nodeOverlapWeight = weight; }

		public virtual void SetEdgeOverlapWeight(double weight) { edgeOverlapWeight = weight; }

		public virtual void SetLabelOverlapWeight(double weight) { labelOverlapWeight = weight; }

		public virtual void SetNodeLabelWeight(double weight) { nodeLabelWeight = weight; }

		public virtual void SetEdgeLabelWeight(double weight) { edgeLabelWeight = weight; }

		public virtual void SetDistanceWeight(double weight) { distanceWeight = weight; }

		public virtual void SetPositionWeight(double weight) { positionWeight = weight; }

		public virtual void SetCustomModel(IProfitModel model) { customModel = model; }

		public virtual void SetCustomModelRatio(double ratio) { customModelRatio = ratio; }

		/// <summary>Records the share of the candidate's box that a node covers.</summary>
		public virtual void AddNodeOverlap(PlacedLabel candidate, Node node, RectangleD nodeBox)
		{
			double covered = BoxMath.OverlapCost(candidate.Box, new OrientedRectangle(nodeBox));
			nodeOverlaps.Put(candidate, Sum(nodeOverlaps, candidate) + covered);
		}

		/// <summary>Records a segment of an edge that crosses the candidate's box.</summary>
		public virtual void AddEdgeOverlap(PlacedLabel candidate, Edge edge, LineSegment segment)
		{
			edgeOverlaps.Put(candidate, Sum(edgeOverlaps, candidate) + 1);
		}

		public virtual double CalculateProfit(PlacedLabel candidate)
		{
			bool nodeLabel = candidate.Owner is INodeLabelLayout;
			double worth = positionWeight * positionModel.CalculateProfit(candidate)
				- nodeOverlapWeight * Sum(nodeOverlaps, candidate)
				- edgeOverlapWeight * Sum(edgeOverlaps, candidate)
				- labelOverlapWeight * FixedLabelOverlap(candidate)
				- distanceWeight * Distance(candidate, nodeLabel);
			double profit = (nodeLabel ? nodeLabelWeight : edgeLabelWeight) * worth;
			if (customModel == null)
			{
				return profit;
			}
			return (1 - customModelRatio) * profit + customModelRatio * customModel.CalculateProfit(candidate);
		}

		private static double Sum(HashMapping overlaps, PlacedLabel candidate)
		{
			object sum = overlaps.Get(candidate);
			return sum == null ? 0 : (double) sum;
		}

		/// <summary>How much the candidate covers the boxes of the labels that keep their place, other than its own.</summary>
		private double FixedLabelOverlap(PlacedLabel candidate)
		{
			double overlap = 0;
			for (int i = 0; i < labels.Length; i++)
			{
				DoublyLinkedList candidates = labels[i].GetCandidates();
				if (!labels[i].IsPrioritized() || candidates == null)
				{
					continue;
				}
				for (ICursor cursor = candidates.Cursor(); cursor.Ok; cursor.Next())
				{
					PlacedLabel standing = (PlacedLabel) cursor.Current;
					if (standing.Owner != candidate.Owner)
					{
						overlap += BoxMath.OverlapCost(candidate.Box, standing.Box);
					}
				}
			}
			return overlap;
		}

		/// <summary>
		/// The gap between the candidate's box and its node, or the nearest segment of its edge, as a share that
		/// grows from 0 (touching) towards 1.
		/// </summary>
		private double Distance(PlacedLabel candidate, bool nodeLabel)
		{
			RectangleD box = candidate.BoundingBox;
			double gap;
			if (nodeLabel)
			{
				Node node = graph.GetNodeForLabelLayout((INodeLabelLayout) candidate.Owner);
				if (node == null)
				{
					return 0;
				}
				gap = box.GetRectangleDistance(graph.GetBounds(node));
			}
			else
			{
				Edge edge = graph.GetEdgeForLabelLayout((IEdgeLabelLayout) candidate.Owner);
				if (edge == null)
				{
					return 0;
				}
				gap = double.MaxValue;
				for (ILineSegmentCursor segments = graph.GetPath(edge).GetLineSegments(); segments.Ok; segments.Next())
				{
					gap = System.Math.Min(gap, box.GetRectangleDistance(segments.LineSegment.BoundingBox));
				}
			}
			return gap / (1 + gap);
		}
	}
}
