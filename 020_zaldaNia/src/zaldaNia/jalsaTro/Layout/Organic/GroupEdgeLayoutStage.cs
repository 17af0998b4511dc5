using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// The stage around <see cref="RoundBasedLayouter"/>'s quick pass in a grouped graph: the edges at group nodes are
	/// hidden while the core layouter runs (it knows no groups, and they would pull the groups' contents together),
	/// then put back straight. Written from its caller (SmartOrganicLayouter adds it as a leading stage).
	/// </summary>
	public class GroupEdgeLayoutStage : CoreDelegatingLayouter
	{
		public override bool CanLayout(LayoutGraph graph)
		{
			return CoreLayouter == null || CoreLayouter.CanLayout(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			EdgeList groupEdges = new EdgeList();
			if (GroupHierarchy.HasGroupingData(graph))
			{
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
				{
					Edge edge = edgeCursor.Edge;
					if (hierarchy.IsGroupNode(edge.Source) || hierarchy.IsGroupNode(edge.Target))
					{
						groupEdges.Add((object)edge);
					}
				}
				hierarchy.Dispose();
			}
			for (IEdgeCursor edgeCursor = groupEdges.Edges(); edgeCursor.Ok; edgeCursor.Next())
			{
				graph.Hide(edgeCursor.Edge);
			}
			try
			{
				if (CoreLayouter != null)
				{
					CoreLayouter.PerformLayout(graph);
				}
			}
			finally
			{
				for (IEdgeCursor edgeCursor = groupEdges.Edges(); edgeCursor.Ok; edgeCursor.Next())
				{
					graph.Unhide(edgeCursor.Edge);
					LayoutHelper.ResetPath(graph, edgeCursor.Edge);
				}
			}
		}
	}
}
