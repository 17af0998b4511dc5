/*
 * Places the groups of a layer by simplex rank assignment on the layer's group graph, using each
 * edge's weight and rounded minimum length. An optional compaction first supplies the starting
 * positions. Improve runs this on each of the two layers in turn.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout.Hierarchic.MinCross;

namespace zaldaNia.Layout.Utilities.Combinatorics
{
	internal class RepeatedBarycenterHeuristic : IGroupImprover
	{
		public RepeatedBarycenterHeuristic() 
		{
		}

		/// <summary>
		/// The setter is write-only and the flag defaults to false, so Optimize compacts first.
		/// Permutation sets it, so positions it has already computed become the starting point.
		/// </summary>
		public virtual bool SkipCompaction
		{
			set { skipCompaction = value; }
		}

        public virtual void Improve(LayerPairGraph G, GroupLayer sourceGroup, GroupLayer targetGroup)
        {
            Optimize(sourceGroup);
            Optimize(targetGroup);
        }

        public virtual void Optimize(GroupLayer group)
        {
			Graph graf = group.GetGraph();
			IEdgeMap edgeWeights = graf.CreateEdgeMap();
			IEdgeMap minLengths = graf.CreateEdgeMap();
            INodeMap yCoords = graf.CreateNodeMap();
            INodeMap nodeData = graf.CreateNodeMap();

            NodeCursor nodes = graf.GetNodeCursor();
            while (nodes.IsValid())
            {
                nodeData.Set(nodes.Node, new NodeInfo());
                nodes.Next();
            }

            EdgeCursor edges = graf.GetEdgeCursor();
            while (edges.IsValid())
            {
                minLengths.SetInt(edges.Edge, YUtil.Round(group.GetMinLength(edges.Edge)));
                edgeWeights.SetInt(edges.Edge, group.GetWeight(edges.Edge));
                edges.Next();
            }

            if (!skipCompaction)
            {
                new GroupCompaction().Compact(group);
            }

            nodes = graf.GetNodeCursor();
            while (nodes.IsValid())
            {
                // The simplex starts from the current group positions and leaves its result in the
                // same map, which is copied back below.
                yCoords.SetInt(nodes.Node, group.GetGroup(nodes.Node).Position);
                nodes.Next();
            }

            nodes = graf.GetNodeCursor();
            while (nodes.IsValid())
            {
                Node node = nodes.Node;
                CGroup nodeGroup = group.GetGroup(node);
                GroupAlignment alignment = group.GetAlignment(nodeGroup);
                // The edge from a follower's node to its leader's source gets weight 20000, so the
                // simplex strongly favours a short span on that edge.
                if (alignment != null && ReferenceEquals(alignment.Follower, nodeGroup))
                {
                    Edge edge = node.GetEdgeTo(alignment.Leader.Source);
                    edgeWeights.SetInt(edge, 20000);
                }
                nodes.Next();
            }

            // Every map created above is disposed once the positions are written back.
            RankAssignment.Simplex(graf, yCoords, edgeWeights, minLengths, long.MaxValue);

            nodes = graf.GetNodeCursor();
            while (nodes.IsValid())
            {
                group.GetGroup(nodes.Node).Position = yCoords.GetInt(nodes.Node);
                nodes.Next();
            }

			graf.DisposeNodeMap(yCoords);
			graf.DisposeNodeMap(nodeData);
			graf.DisposeEdgeMap(edgeWeights);
			graf.DisposeEdgeMap(minLengths);
		}

		private bool skipCompaction;
	}

}
