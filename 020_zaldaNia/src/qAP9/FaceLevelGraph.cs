/*
 * Builds a separate graph (the base's new Graph) from a planar embedding and its edge orientation.
 * Build first assigns every source node a level through ComputeLevels. It then creates one chain
 * of level nodes for each inner face and two chains, left and right, for the outer face. Next it
 * adds, for every source edge and every level the edge spans, an edge joining the chains of the
 * two faces beside it, with a cost from the low-cost and high-cost edge sets. Each such edge
 * remembers its source edge, and Yj5E releases every map afterwards.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class FaceLevelGraph : XV3n
	{
		/// <summary>
		/// Level of each source node, written by ComputeLevels and read through GetLevel.
		/// </summary>
		private NqCc nodeLevels;
		private XV3n sourceEmbedding;
		private Graph sourceGraph;
		private XqXT edgeCosts;
		/// <summary>
		/// Per inner face, its chain of level nodes, where index 0 is the face's minimum level; the
		/// outer face has no entry and uses the left and right outer lists instead.
		/// </summary>
		private BVuo faceNodeLists;
		/// <summary>
		/// Per face, the lowest source level on its boundary, subtracted from a level to index that
		/// face's chain; it is created anew in each Build.
		/// </summary>
		private BVuo faceMinLevels;
		private BVuo faceNodes;
		/// <summary>
		/// Maps each crossing edge of the built graph back to the source edge it was made for.
		/// </summary>
		private XqXT originalEdges;
		private IList<object> leftOuterNodes;
		private IList<object> rightOuterNodes;
		/// <summary>
		/// Labels of built nodes: an int level for inner-face nodes and "LO"/"RO" plus the level
		/// for outer-face nodes.
		/// </summary>
		private readonly NqCc nodeLabels;
		private EdgeOrientation orientation;
		/// <summary>
		/// Optional bool edge maps; while null, no edge is treated as high or low cost.
		/// </summary>
		private XqXT highCostEdges;
		private XqXT lowCostEdges;
		/// <summary>
		/// Return value of ComputeLevels from the last Build.
		/// </summary>
		protected int levelCount;
		public FaceLevelGraph(XV3n embedding, EdgeOrientation edgeOrientation) : base(new Graph())
		{
			highCostEdges = null;
			lowCostEdges = null;
			sourceEmbedding = embedding;
			sourceGraph = sourceEmbedding.j();
			orientation = edgeOrientation;
			nodeLevels = sourceGraph.IjbT();
			leftOuterNodes = new Lqf3();
			rightOuterNodes = new Lqf3();
			nodeLabels = base.j().IjbT();
			edgeCosts = base.j().Cjb0();
			faceNodeLists = sourceEmbedding.p();
			faceNodes = sourceEmbedding.p();
			originalEdges = base.j().Cjb0();
		}
		[SpecialName]
		public virtual void SetHighCostEdges(XqXT edges)
		{
			highCostEdges = edges;
		}
		[SpecialName]
		public virtual void SetLowCostEdges(XqXT edges)
		{
			lowCostEdges = edges;
		}
		public virtual void Build(Edge edge, Phhn extraEdges)
		{
			Graph dualGraph = base.j();
			// The edge is added only so ComputeLevels sees it and is removed again at the end of
			// Build.
			extraEdges.Add(edge);
			levelCount = ComputeLevels(nodeLevels, extraEdges);
			faceMinLevels = sourceEmbedding.p();
			FVuA faces = sourceEmbedding.Kj26();
			while (faces.vj5N())
			{
				VVY4 face = faces.eu();
				// Takes the minimum over edge sources and the maximum over edge targets. For
				// example, sources at levels 2 and 3 and targets at 3 and 5 give 2 and 5, so the
				// face gets 3 nodes for levels 2, 3 and 4.
				int minLevel = int.MaxValue;
				int maxLevel = 0;
				fqJR faceEdges = face.b();
				while (faceEdges.vj5N())
				{
					Edge faceEdge = faceEdges.SjnK;
					rAp6 source = faceEdge.Source;
					rAp6 target = faceEdge.Target;
					minLevel = System.Math.Min(minLevel, GetLevel(source));
					maxLevel = System.Math.Max(maxLevel, GetLevel(target));
					faceEdges.fj57();
				}
				faceMinLevels.Uj5t(face, minLevel);
				// The outer face gets two chains of equal length, which lets each of its boundary
				// edges attach to either side.
				if (face == sourceEmbedding.l())
				{
					for (int i = 0; i < maxLevel - minLevel; i++)
					{
						rAp6 left = dualGraph.tjbA();
						leftOuterNodes.Add(left);
						nodeLabels.Set(left, "LO" + (minLevel + i));
						rAp6 right = dualGraph.tjbA();
						rightOuterNodes.Add(right);
						nodeLabels.Set(right, "RO" + (minLevel + i));
					}
				}
				else
				{
					Lqf3 levelNodes = new Lqf3(maxLevel - minLevel);
					for (int i = 0; i < maxLevel - minLevel; i++)
					{
						rAp6 levelNode = dualGraph.tjbA();
						nodeLabels.SetInt(levelNode, minLevel + i);
						levelNodes.Add(levelNode);
					}
					SetFaceNodeList(face, levelNodes);
				}
				faces.fj57();
			}
			FVuA innerFaces = sourceEmbedding.Kj26();
			while (innerFaces.vj5N())
			{
				VVY4 face = innerFaces.eu();
				if (!face.Equals(sourceEmbedding.l()))
				{
					IList<object> levelNodes = GetFaceNodeList(face);
					// Consecutive level nodes are joined at cost 0, so a chain of k nodes gets k -
					// 1 edges.
					for (int i = 1; i < levelNodes.Count; i++)
					{
						Edge chainEdge = dualGraph.fjbV((rAp6)levelNodes[i - 1], (rAp6)levelNodes[i]);
						SetCost(chainEdge, 0.0);
					}
				}
				innerFaces.fj57();
			}
			for (int i = 1; i < leftOuterNodes.Count; i++)
			{
				Edge chainEdge = dualGraph.fjbV((rAp6)leftOuterNodes[i - 1], (rAp6)leftOuterNodes[i]);
				SetCost(chainEdge, 0.0);
			}
			for (int i = 1; i < rightOuterNodes.Count; i++)
			{
				Edge chainEdge = dualGraph.fjbV((rAp6)rightOuterNodes[i - 1], (rAp6)rightOuterNodes[i]);
				SetCost(chainEdge, 0.0);
			}
			fqJR edges = sourceGraph.Cjbp();
			while (edges.vj5N())
			{
				Edge current = edges.SjnK;
				Edge reverse = sourceEmbedding.n(edges.SjnK);
				VVY4 face = sourceEmbedding.cjdR(current);
				VVY4 reverseFace = sourceEmbedding.cjdR(reverse);
				IList<object> nodes = GetNodeList(current);
				IList<object> reverseNodes = GetNodeList(reverse);
				if (nodes == null)
				{
					nodes = leftOuterNodes;
				}
				if (reverseNodes == null)
				{
					reverseNodes = rightOuterNodes;
				}
				// Subtracting a face's minimum level turns a source level into an index in that
				// face's chain.
				int offset = faceMinLevels.GetInt(face);
				int reverseOffset = faceMinLevels.GetInt(reverseFace);
				int lowLevel = System.Math.Min(nodeLevels.GetInt(current.Source), nodeLevels.GetInt(current.Target));
				int highLevel = System.Math.Max(nodeLevels.GetInt(current.Source), nodeLevels.GetInt(current.Target));
				// One crossing edge per level step: an edge between levels 3 and 5 yields edges at
				// levels 3 and 4, while an edge with equal end levels yields none.
				for (int level = lowLevel; level < highLevel; level++)
				{
					Edge dualEdge = dualGraph.fjbV((rAp6)nodes[level - offset], (rAp6)reverseNodes[level - reverseOffset]);
					// Low cost is checked on the current edge only and gives 1. High cost, checked
					// on either direction, uses sourceEmbedding.d but turns 1 into 100; otherwise
					// 1 becomes 10. A value of 4 stays 4 in both cases.
					if (lowCostEdges != null && lowCostEdges.GetBool(current))
					{
						SetCost(dualEdge, 1.0);
					}
					else if (highCostEdges != null && (highCostEdges.GetBool(current) || highCostEdges.GetBool(reverse)))
					{
						int weight = sourceEmbedding.d(current);
						SetCost(dualEdge, weight == 1 ? 100.0 : weight);
					}
					else
					{
						int weight = sourceEmbedding.d(current);
						SetCost(dualEdge, weight == 1 ? 10.0 : weight);
					}
					SetOriginalEdge(dualEdge, current);
				}
				edges.fj57();
			}
			sourceEmbedding.n();
			extraEdges.Remove(edge);
		}
		protected virtual void SetFaceNode(VVY4 face, rAp6 node)
		{
			faceNodes.nj5K(face, node);
		}
		protected virtual rAp6 GetFaceNode(VVY4 face)
		{
			return (rAp6)faceNodes.Get(face);
		}
		protected internal virtual Edge GetOriginalEdge(Edge edge)
		{
			return (Edge)originalEdges.Get(edge);
		}
		protected virtual void SetOriginalEdge(Edge edge, Edge original)
		{
			originalEdges.Set(edge, original);
		}
		[SpecialName]
		public virtual void SetAllCosts(double cost)
		{
			fqJR edges = j().Cjbp();
			while (edges.vj5N())
			{
				edgeCosts.SetDouble(edges.SjnK, cost);
				edges.fj57();
			}
		}
		[SpecialName]
		protected internal virtual XqXT GetCosts()
		{
			return edgeCosts;
		}
		protected virtual double GetCost(Edge edge)
		{
			return edgeCosts.GetDouble(edge);
		}
		protected internal virtual void SetCost(Edge edge, double cost)
		{
			edgeCosts.SetDouble(edge, cost);
		}
		protected internal virtual void SetLabel(rAp6 node, object label)
		{
			nodeLabels.Set(node, label);
		}
		protected virtual object GetLabel(rAp6 node)
		{
			return nodeLabels.Get(node);
		}
		protected internal virtual int GetFaceMinLevel(VVY4 face)
		{
			return faceMinLevels.GetInt(face);
		}
		protected internal virtual int GetLevel(rAp6 node)
		{
			return nodeLevels.GetInt(node);
		}
		private IList<object> GetFaceNodeList(VVY4 face)
		{
			return (IList<object>)faceNodeLists.Get(face);
		}
		private void SetFaceNodeList(VVY4 face, IList<object> nodes)
		{
			faceNodeLists.nj5K(face, nodes);
		}
		/// <summary>
		/// The outer face has no chain of its own, so a direction-1 edge uses the left outer list
		/// and any other direction, including 0, uses the right.
		/// </summary>
		protected internal virtual IList<object> GetNodeList(Edge edge)
		{
			VVY4 element = sourceEmbedding.cjdR(edge);
			IList<object> list = GetFaceNodeList(element);
			if (list == null)
			{
				list = ((orientation.GetDirection(edge) != 1) ? rightOuterNodes : leftOuterNodes);
			}
			return list;
		}
		[SpecialName]
		protected virtual IList<object> GetLeftOuterNodes()
		{
			return leftOuterNodes;
		}
		[SpecialName]
		protected virtual IList<object> GetRightOuterNodes()
		{
			return rightOuterNodes;
		}
		protected internal virtual bool IsOuterList(IList<object> list)
		{
			return list.Equals((object)leftOuterNodes) || list.Equals((object)rightOuterNodes);
		}
		/// <summary>
		/// Only the two outer lists have an opposite; any inner face list throws.
		/// </summary>
		protected internal virtual IList<object> GetOppositeOuterList(IList<object> list)
		{
			if (list.Equals((object)leftOuterNodes))
			{
				return rightOuterNodes;
			}
			if (list.Equals((object)rightOuterNodes))
			{
				return leftOuterNodes;
			}
			throw new System.Exception("given vector equals neither the left nor the right outer face vector!");
		}
		/// <summary>
		/// Each extra edge is passed to sourceGraph.Ajbj before the computation and to
		/// sourceGraph.xjbP after it. Every edge whose direction is not 1 is given to hider.xjbP
		/// before ohYl.JhYh runs, and hider.xY6i is called afterwards. Edge weights come from
		/// NonLowCostEdgeProvider and minimum lengths from Jh3E.oh3x(1). The levels map is filled
		/// by JhYh, and its int result is returned.
		/// </summary>
		internal virtual int ComputeLevels(NqCc levels, Phhn extraEdges)
		{
			fqJR added = extraEdges.thhs();
			while (added.vj5N())
			{
				sourceGraph.Ajbj(added.SjnK);
				added.fj57();
			}
			chOO hider = new chOO(sourceGraph);
			fqJR edges = sourceGraph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (orientation.GetDirection(edge) != 1)
				{
					hider.xjbP(edge);
				}
				edges.fj57();
			}
			IDataProvider edgeWeights = new NonLowCostEdgeProvider(this);
			IDataProvider minimumLengths = Jh3E.oh3x(1);
			int result = ohYl.JhYh(sourceGraph, levels, edgeWeights, minimumLengths, long.MaxValue);
			hider.xY6i();
			fqJR removed = extraEdges.thhs();
			while (removed.vj5N())
			{
				sourceGraph.xjbP(removed.SjnK);
				removed.fj57();
			}
			return result;
		}
		public override void Yj5E()
		{
			// Hands each map back to the graph or embedding it came from, then calls the base;
			// faceMinLevels exists only once Build has run.
			Graph graph = base.j();
			sourceGraph.Djb6(nodeLevels);
			graph.Fjbv(edgeCosts);
			((eVYW)sourceEmbedding).a(faceNodeLists);
			((eVYW)sourceEmbedding).a(faceMinLevels);
			((eVYW)sourceEmbedding).a(faceNodes);
			graph.Fjbv(originalEdges);
			graph.Djb6(nodeLabels);
			base.Yj5E();
		}
		private sealed class NonLowCostEdgeProvider : DataProviderBase
		{
			private readonly FaceLevelGraph owner;
			public NonLowCostEdgeProvider(FaceLevelGraph levelGraph)
			{
				owner = levelGraph;
			}
			public override int GetInt(object g)
			{
				// Low-cost edges weigh 0 and all others 1; with no low-cost map set, every edge
				// weighs 1.
				return (owner.lowCostEdges == null || !owner.lowCostEdges.GetBool(g)) ? 1 : 0;
			}
		}
	}
}
