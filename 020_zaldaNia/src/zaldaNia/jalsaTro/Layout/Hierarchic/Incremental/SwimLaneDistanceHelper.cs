using System.Runtime.CompilerServices;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The run's orientation helper (the grouped layerer's <c>CreateOrientationLayouter</c>),
	/// registered for the graph while the run lasts, where the layer distancer finds it: two
	/// neighbouring nodes in different swimlanes keep at least the lanes' spacing. The run hands it
	/// the label orientation placer and calls it before and after routing; the label placements
	/// are saved and restored by the placer itself, so these steps keep the graph as it is.
	/// </summary>
	internal sealed class SwimLaneDistanceHelper
	{
		private static readonly ConditionalWeakTable<Graph, SwimLaneDistanceHelper> Registered = new ConditionalWeakTable<Graph, SwimLaneDistanceHelper>();

		private readonly EdgeLabelOrientationPlacer labelOrientationPlacer;

		internal SwimLaneDistanceHelper(EdgeLabelOrientationPlacer labelOrientationPlacer)
		{
			this.labelOrientationPlacer = labelOrientationPlacer;
		}

		internal static void Register(SwimLaneDistanceHelper helper, Graph graph)
		{
			Registered.Remove(graph);
			Registered.Add(graph, helper);
		}

		internal static void Unregister(Graph graph)
		{
			Registered.Remove(graph);
		}

		/// <summary>The helper registered for the graph, or null.</summary>
		internal static SwimLaneDistanceHelper Get(Graph graph)
		{
			SwimLaneDistanceHelper helper;
			return Registered.TryGetValue(graph, out helper) ? helper : null;
		}

		/// <summary>The least distance between two neighbouring nodes: the left lane's right and the right lane's left spacing when their lanes differ.</summary>
		internal double GetMinimumDistance(LayoutGraph graph, IItemDataProvider ldp, Node left, Node right)
		{
			if (left == null || right == null)
			{
				return 0.0;
			}
			LaneKey leftLane = ldp.GetNodeData(left).Context;
			LaneKey rightLane = ldp.GetNodeData(right).Context;
			if (leftLane == null || rightLane == null || leftLane.ComputedLaneIndex == rightLane.ComputedLaneIndex)
			{
				return 0.0;
			}
			return leftLane.RightLaneInset + rightLane.LeftLaneInset;
		}

		internal zaldaNia.jalsaTro.Util.IList Prepare(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			return new zaldaNia.jalsaTro.ObjectList();
		}

		internal void Apply(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory, zaldaNia.jalsaTro.Util.IList state)
		{
		}

		internal void Restore(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}

		internal void Finish(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}
	}
}
