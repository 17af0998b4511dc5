// PLAIN STAND-IN for the orthogonal layout engine (LayoutPipeline and the stage interfaces): see the class comment.
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// PLAIN STAND-IN for the orthogonal layout engine that <see cref="OrthogonalLayouter"/> configures and runs (its
	/// pipeline of routing, bend, grid and post stages: planarization, orthogonalization and compaction). No file of the
	/// program holds that engine, and written for real it would outgrow all its callers; this stand-in lets the
	/// layouter run. It takes the configuration the layouter hands it and lays the graph out plainly: the nodes keep
	/// their places with their centers moved to the nearest grid point, and each edge runs from the center of its source
	/// to the center of its target with one bend, first horizontally, then vertically. The stages it is given
	/// (<see cref="IRoutingStage"/>, <see cref="IBendStage"/>, <see cref="IGridStage"/>, <see cref="IPostStage"/>) are kept
	/// and not run.
	/// </summary>
	public class LayoutPipeline : MultiStageLayouter
	{
		private int gridSpacing = 1;
		private SegmentLengthSettings segmentLengths;
		private object layoutOption;
		private bool treeLayoutEnabled;
		private bool compactionEnabled = true;
		private bool considerEdgeLabels;
		private bool considerNodeLabels;
		private IRoutingStage routingStage;
		private IBendStage bendStage;
		private IGridStage gridStage;
		private IPostStage postStage;

		public virtual void SetGridSpacing(int gridSpacing)
		{
			this.gridSpacing = Math.Max(1, gridSpacing);
		}

		public virtual void SetSegmentLengths(SegmentLengthSettings segmentLengths)
		{
			this.segmentLengths = segmentLengths;
		}

		public virtual void SetLayoutOption(object layoutOption)
		{
			this.layoutOption = layoutOption;
		}

		public virtual void SetTreeLayoutEnabled(bool treeLayoutEnabled)
		{
			this.treeLayoutEnabled = treeLayoutEnabled;
		}

		public virtual void SetCompactionEnabled(bool compactionEnabled)
		{
			this.compactionEnabled = compactionEnabled;
		}

		public virtual void SetConsiderEdgeLabels(bool considerEdgeLabels)
		{
			this.considerEdgeLabels = considerEdgeLabels;
		}

		public virtual void SetConsiderNodeLabels(bool considerNodeLabels)
		{
			this.considerNodeLabels = considerNodeLabels;
		}

		public virtual void SetRoutingStage(IRoutingStage routingStage)
		{
			this.routingStage = routingStage;
		}

		public virtual void SetBendStage(IBendStage bendStage)
		{
			this.bendStage = bendStage;
		}

		public virtual void SetGridStage(IGridStage gridStage)
		{
			this.gridStage = gridStage;
		}

		public virtual void SetPostStage(IPostStage postStage)
		{
			this.postStage = postStage;
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			for (INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				graph.SetCenter(node, Math.Round(graph.GetCenterX(node) / gridSpacing) * gridSpacing, Math.Round(graph.GetCenterY(node) / gridSpacing) * gridSpacing);
			}
			for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
			{
				Edge edge = edgeCursor.Edge;
				LayoutHelper.ResetPath(graph, edge, true);
				if (edge.Source != edge.Target && graph.GetCenterX(edge.Source) != graph.GetCenterX(edge.Target) && graph.GetCenterY(edge.Source) != graph.GetCenterY(edge.Target))
				{
					graph.GetLayout(edge).AddPoint(graph.GetCenterX(edge.Target), graph.GetCenterY(edge.Source));
				}
			}
		}
	}

	/// <summary>Part of the orthogonal engine's stand-in (see <see cref="LayoutPipeline"/>): a stage that routes the edges.</summary>
	public interface IRoutingStage
	{
	}

	/// <summary>Part of the orthogonal engine's stand-in (see <see cref="LayoutPipeline"/>): a stage that sets the bends.</summary>
	public interface IBendStage
	{
	}

	/// <summary>Part of the orthogonal engine's stand-in (see <see cref="LayoutPipeline"/>): a stage that places on the grid.</summary>
	public interface IGridStage
	{
	}

	/// <summary>Part of the orthogonal engine's stand-in (see <see cref="LayoutPipeline"/>): a stage run last.</summary>
	public interface IPostStage
	{
	}
}
