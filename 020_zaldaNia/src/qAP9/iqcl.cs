/*
 * Represents a group of YqkS nodes, caching a weighted magnitude of them and finding edges along
 * which to split or join groups. Its tree walks share one pending worklist and visitor objects,
 * which the nodes' traversal calls fill with SubGraph records. accumulateSubtreeValues sums BjeZ()
 * over each subtree onto the edge to its parent, the edge searches keep the lowest i() edge, and
 * spanMostConstrainedEdge rebuilds two groups from that edge's ends.
 */
namespace qAP9
{
	internal class iqcl
	{
		private readonly lqaY states;

		internal int position;

		private double magnitudeCached;

		private readonly WeightedMagnitudeData magnitudeWeighData;
		private readonly TreeEdgeAdd treeEdgeAdd;
		private readonly lqaY pending;
		private readonly lqaY postOrder;
		private readonly ChildPushOperation childPush;
		private readonly FindNearestOperation nearestEdge;
		private readonly FindShortestPairwiseEdge shortestPairwiseEdge;
		private readonly PathSearchOperation pathSearch;

		private iqcl(YqkS root) : this(root, -1)
		{
		}

		internal iqcl(YqkS root, int position)
		{
			treeEdgeAdd = new TreeEdgeAdd(this);
			pending = new lqaY(30);
			postOrder = new lqaY(30);
			childPush = new ChildPushOperation(this);
			nearestEdge = new FindNearestOperation();
			shortestPairwiseEdge = new FindShortestPairwiseEdge();
			pathSearch = new PathSearchOperation(this);
			states = new lqaY();
			magnitudeWeighData = new WeightedMagnitudeData();
			root.a(0d);
			add(root);
			this.position = position;
		}

		internal virtual lqaY getStates()
		{
			return states;
		}

		internal virtual void setPosition(int pos)
		{
			position = pos;
		}

		private void add(YqkS root)
		{
			root.a(this); // inform node that we own it

			states.a(root);
			magnitudeWeighData.add(root);
			magnitudeCached = magnitudeWeighData.magnitude();
		}

		internal virtual double magnitude()
		{
			return magnitudeCached;
		}

		/// <summary>
		/// Calls b(e.e()) on the non-null Rqkr of every edge in each state's qqcA and gqcH lists.
		/// </summary>
		private void clearAssociatedEdges()
		{
			for (int i = 0; i < states.a(); ++i)
			{
				YqkS tNode = (YqkS)states.b(i);
				for (int j = 0; j < tNode.qqcA.a(); ++j)
				{
					Oqke e = (Oqke)tNode.qqcA.b(j);
					if (e.Rqkr == null)
					{
						continue;
					}
					e.Rqkr.b(e.e());
				}
				for (int j = 0; j < tNode.gqcH.a(); ++j)
				{
					Oqke e = (Oqke)tNode.gqcH.b(j);
					if (e.Rqkr == null)
					{
						continue;
					}
					e.Rqkr.b(e.e());
				}
			}
		}

		/// <summary>
		/// Shifts each node of iqclToSpan by forceRequired and adds it here, marking theEdge with
		/// a(true); mergeAlong then removes iqclToSpan from its aqcX.
		/// </summary>
		internal virtual void spanFinalOrientation(iqcl iqclToSpan, Oqke theEdge, double forceRequired)
		{
			theEdge.a(true);

			for (int i = 0; i < iqclToSpan.states.a(); i++)
			{
				YqkS e = (YqkS)iqclToSpan.states.b(i);
				e.a(e.a() + forceRequired); // new location
				add(e);
			}
			magnitudeCached = magnitudeWeighData.magnitude();

			this.clearAssociatedEdges();
		}

		/// <summary>
		/// Marks bestEdge with a(false) and grows one new group from its g() node and one from its
		/// h() node, appended to spanQ in that order, which splitGroups reads back as slots 0 and
		/// 1.
		/// </summary>
		internal static void spanMostConstrainedEdge(Oqke bestEdge, lqaY spanQ)
		{
			bestEdge.a(false);

			iqcl gsLeaf = iqcl.getSubGraphFromIqclBody(bestEdge.g());
			iqcl gsRoot = iqcl.getSubGraphFromIqclBody(bestEdge.h());

			spanQ.a(gsLeaf);
			spanQ.a(gsRoot);

			gsLeaf.clearAssociatedEdges();
			gsRoot.clearAssociatedEdges();
		}

		private static iqcl getSubGraphFromIqclBody(YqkS cloud)
		{
			iqcl subgraph = new iqcl(cloud);
			subgraph.populateSubGraphTreeStructures(cloud);
			subgraph.clearAssociatedEdges();
			return subgraph;
		}

		/// <summary>
		/// The sentinel stands for root, which the constructor already added, so only nodes reached
		/// after it are added. treeEdgeAdd is repointed to each record before the traversal call so
		/// children link to the right parent.
		/// </summary>
		private void populateSubGraphTreeStructures(YqkS root)
		{
			SubGraph beginSentinal = new SubGraph(null, null, root, null);
			this.pending.a(beginSentinal);
			while (!this.pending.d())
			{
				SubGraph curSubGraph = (SubGraph)this.pending.a(this.pending.a() - 1);
				if (curSubGraph != beginSentinal)
				{
					add(curSubGraph.strand);
				}
				this.treeEdgeAdd.treeEdgeToAdd = curSubGraph;
				curSubGraph.strand.b(curSubGraph.source, this.treeEdgeAdd);
			}
		}

		/// <summary>
		/// Children are appended to postOrder after their parent, so reading postOrder from the end
		/// sums each child's subtree before its parent passes its own total up. Example: root to X
		/// (BjeZ 2) to Y (BjeZ 1): X collects 3, then passes 3 to the sentinel.
		/// </summary>
		private void accumulateSubtreeValues(YqkS root, YqkS.Rqcq structOperation)
		{
			SubGraph beginSentinal = new SubGraph(null, null, root, null);
			this.pending.a(beginSentinal);
			while (!this.pending.d())
			{
				SubGraph curSubGraph = (SubGraph)this.pending.a(this.pending.a() - 1);
				if (curSubGraph != beginSentinal)
				{
					this.postOrder.a(curSubGraph);
				}
				this.childPush.parentGraph = curSubGraph;
				curSubGraph.strand.a(curSubGraph.source, this.childPush);
			}
			while (!this.postOrder.d())
			{
				SubGraph curSubGraph = (SubGraph)this.postOrder.a(this.postOrder.a() - 1);
				SubGraph parent = curSubGraph.parentGraph;
				parent.cutValue += curSubGraph.cutValue;
				// The total is stored on the parent edge, negated when the edge's h() is not this
				// node.
				if (curSubGraph.strand == curSubGraph.edgeConnectingParent.h())
				{
					curSubGraph.edgeConnectingParent.a(curSubGraph.cutValue);
				}
				else
				{
					curSubGraph.edgeConnectingParent.a(-curSubGraph.cutValue);
				}
				if (structOperation != null)
				{
					structOperation.FjLk(curSubGraph.edgeConnectingParent, curSubGraph.strand);
				}
			}
		}

		/// <summary>
		/// Null when no reached edge has c() false, as in a one-node group; ties keep the first
		/// edge seen.
		/// </summary>
		internal virtual Oqke mostConstrainedEdgeToLeaveIqcl()
		{
			this.nearestEdge.candidate = null;
			this.accumulateSubtreeValues((YqkS)states.b(0), this.nearestEdge);
			return nearestEdge.candidate;
		}

		/// <summary>
		/// Null when dock is not reached from link or no edge on the path has c() false and points
		/// toward its child.
		/// </summary>
		private Oqke findSmallestSpanningEdgeBetween(YqkS link, YqkS dock)
		{
			this.accumulateSubtreeValues(link, null);
			this.shortestPairwiseEdge.candidate = null;
			this.walkPath(link, dock, this.shortestPairwiseEdge);
			return shortestPairwiseEdge.candidate;
		}

		/// <summary>
		/// The visitor sees each edge on the path from toConst back to fromConst through
		/// parentGraph links; if toConst is never reached it is not called at all.
		/// </summary>
		private void walkPath(YqkS fromConst, YqkS toConst, YqkS.Rqcq doHereBeAnything)
		{
			SubGraph beginSentinal = new SubGraph(null, null, fromConst, null);
			this.pending.a(beginSentinal);
			this.pathSearch.found = null;

			while (!this.pending.d() && this.pathSearch.found == null)
			{
				SubGraph curSubGraph = (SubGraph)this.pending.a(this.pending.a() - 1);
				this.pathSearch.current = curSubGraph;
				this.pathSearch.target = toConst;
				curSubGraph.strand.a(curSubGraph.source, this.pathSearch);
			}
			if (!this.pending.d())
			{
				this.pending.b();
			}
			if (this.pathSearch.found == null)
			{
				return;
			}

			SubGraph curSG = this.pathSearch.found;
			while (curSG != beginSentinal)
			{
				doHereBeAnything.FjLk(curSG.edgeConnectingParent, curSG.strand);
				curSG = curSG.parentGraph;
			}
		}

		/// <summary>
		/// Follows only edges whose f() is true, toward their h(); a node counts as reachable from
		/// itself.
		/// </summary>
		internal virtual bool isReachableViaTreeEdges(YqkS FirstNode, YqkS SecondNode)
		{
			if (FirstNode == SecondNode)
			{
				return true;
			}
			for (int i = 0; i < FirstNode.f().a(); ++i)
			{
				Oqke edge = (Oqke)FirstNode.f().b(i);
				if (edge.f() && isReachableViaTreeEdges(edge.h(), SecondNode))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Example: a node with d() 5, b() 3 and c() 2 adds (5 - 3)² × 2 = 8.
		/// </summary>
		internal virtual double objectiveFunction()
		{
			double obj = 0.0;

			for (int i = 0; i < states.a(); ++i)
			{
				YqkS tNode = (YqkS)states.b(i);
				double work = tNode.d() - tNode.b();
				obj += work * work * tNode.c();
			}
			return obj;
		}

		/// <summary>
		/// Rebuilds the sums from scratch so changes to node values since they were added are
		/// reflected; splitGroups calls this first.
		/// </summary>
		internal virtual void formulateWeigh()
		{
			magnitudeWeighData.WeightedBaseTotal = magnitudeWeighData.WeightedMassCount = magnitudeWeighData.creped_mass = 0.0;
			for (int i = 0; i < states.a(); ++i)
			{
				magnitudeWeighData.add((YqkS)states.b(i));
			}
			magnitudeCached = magnitudeWeighData.magnitude();
			this.clearAssociatedEdges();
		}

		internal virtual Oqke splitAtCycleEdge(Oqke edge, lqaY spanQ)
		{
			YqkS source = edge.g();
			YqkS target = edge.h();
			Oqke cut = this.findSmallestSpanningEdgeBetween(source, target);
			if (cut != null)
			{
				spanMostConstrainedEdge(cut, spanQ);
				return cut;
			}
			return null;
		}

		private sealed class TreeEdgeAdd : YqkS.Rqcq
		{
			internal SubGraph treeEdgeToAdd;
			private readonly iqcl GraphStructOuter;

			public void FjLk(Oqke e, YqkS child)
			{
				SubGraph sg = new SubGraph(treeEdgeToAdd, treeEdgeToAdd.strand, child, e);
				GraphStructOuter.pending.a(sg);

				// The edge's d() is added when the edge points to the child and subtracted
				// otherwise: a parent at 2 with d() 3 gives 5 or -1.
				bool towardsChild = e.h().Equals(child);
				double update = e.d();

				child.a(treeEdgeToAdd.strand.a() + (towardsChild ? update : -update));
			}

			internal TreeEdgeAdd(iqcl A_0)
			{
				this.GraphStructOuter = A_0;
			}
		}

		/// <summary>
		/// cutValue starts at the node's BjeZ() and collects child totals in
		/// accumulateSubtreeValues.
		/// </summary>
		private class SubGraph
		{
			internal YqkS source;
			internal YqkS strand;
			internal Oqke edgeConnectingParent;
			internal double cutValue;
			internal SubGraph parentGraph;

			internal SubGraph(SubGraph parentGraph, YqkS source, YqkS strand, Oqke edgeConnectingParent)
			{
				this.source = source;
				this.strand = strand;
				this.parentGraph = parentGraph;
				this.edgeConnectingParent = edgeConnectingParent;
				cutValue = strand.BjeZ();
			}
		}

		private sealed class ChildPushOperation : YqkS.Rqcq
		{
			internal SubGraph parentGraph;
			private readonly iqcl GraphStructOuter;

			public void FjLk(Oqke e, YqkS child)
			{
				GraphStructOuter.pending.a(new SubGraph(parentGraph, parentGraph.strand, child, e));
			}

			internal ChildPushOperation(iqcl A_0)
			{
				GraphStructOuter = A_0;
			}
		}

		private class FindNearestOperation : YqkS.Rqcq
		{
			internal Oqke candidate;

			public virtual void FjLk(Oqke e, YqkS child)
			{
				if (!e.c())
				{
					if (candidate == null || e.i() < candidate.i())
					{
						candidate = e;
					}
				}
			}
		}

		private sealed class FindShortestPairwiseEdge : YqkS.Rqcq
		{
			internal Oqke candidate;

			public void FjLk(Oqke e, YqkS child)
			{
				if (!e.c() && e.h() == child)
				{
					if (candidate == null || e.i() < candidate.i())
					{
						candidate = e;
					}
				}
			}
		}

		private sealed class PathSearchOperation : YqkS.Rqcq
		{
			internal SubGraph found;
			internal SubGraph current;
			internal YqkS target;
			private readonly iqcl GraphStructOuter;

			public void FjLk(Oqke e, YqkS child)
			{
				if (found == null)
				{
					SubGraph newsubgraph = new SubGraph(current, current.strand, child, e);
					GraphStructOuter.pending.a(newsubgraph);
					// Once found is set, later children are ignored and the walkPath loop stops.
					if (child == target)
					{
						found = newsubgraph;
					}
				}
			}

			internal PathSearchOperation(iqcl A_0)
			{
				GraphStructOuter = A_0;
			}
		}

		private class WeightedMagnitudeData
		{
			internal double WeightedBaseTotal;
			internal double WeightedMassCount;
			internal double creped_mass;

			internal virtual void add(YqkS iterTarg)
			{
				double totalmass = iterTarg.a();
				double curmagnitude = iterTarg.c();
				// Nodes with c() zero add nothing. Example: c() 1 and 3, b() 10 and 20, a() 0 and
				// 4 give (70 - 12) / 4 = 14.5.
				if (curmagnitude != 0)
				{
					WeightedBaseTotal += (curmagnitude * totalmass);
					WeightedMassCount += (curmagnitude * iterTarg.b());
					creped_mass += curmagnitude;
				}
			}

			internal virtual double magnitude()
			{
				// No weighted nodes yields 0 instead of dividing by zero.
				if (creped_mass == 0)
				{
					return 0;
				}
				return (WeightedMassCount - WeightedBaseTotal) / creped_mass;
			}
		}
	}
}
