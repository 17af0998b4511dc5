using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Automatic edge grouping of the hierarchic core: the edges that leave a node downward and
	/// have no source group or port constraint share one source group, and likewise the edges that
	/// enter a node from above share one target group, so that each such bundle meets the node at
	/// one port.
	/// </summary>
	internal sealed class EdgeGroupingSupport
	{
		internal void Apply(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			foreach (Edge edge in new EdgeList(graph.CreateEdgeCursor()).ToEdgeArray())
			{
				IEdgeData data = ldp.GetEdgeData(edge);
				if (data == null || edge.Source == edge.Target)
				{
					continue;
				}
				object sourceGroup = data.SourceGroup;
				object targetGroup = data.TargetGroup;
				if (sourceGroup == null && data.Spc == null && edge.Source.OutDegree > 1)
				{
					sourceGroup = new GroupKey(edge.Source, true);
				}
				if (targetGroup == null && data.Tpc == null && edge.Target.InDegree > 1)
				{
					targetGroup = new GroupKey(edge.Target, false);
				}
				if (sourceGroup != data.SourceGroup || targetGroup != data.TargetGroup)
				{
					itemFactory.SetEdgeGroups(edge, sourceGroup, targetGroup);
				}
			}
		}

		/// <summary>The group of a node's out edges or in edges: equal for the same node and end.</summary>
		private sealed class GroupKey
		{
			private readonly Node node;

			private readonly bool source;

			internal GroupKey(Node node, bool source)
			{
				this.node = node;
				this.source = source;
			}

			public override bool Equals(object obj)
			{
				GroupKey other = obj as GroupKey;
				return other != null && other.node == node && other.source == source;
			}

			public override int GetHashCode()
			{
				return node.GetHashCode() * 2 + (source ? 1 : 0);
			}
		}
	}
}
