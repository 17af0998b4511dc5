/*
 * Computes an edge order around every node of a graph from a vertex numbering and a two-way split
 * of its edges. Dj53 drives it. The node order comes from hV10, and can be retried up to maxRounds
 * times to keep the order with the fewest hidden edges from TV3B. The edges linking each node to
 * its neighbours in that order are then found, and vj5W sorts each node's two edge sets with the
 * side comparators and writes the combined order onto the node. planarGraph is shared with the
 * nested cost provider, and the hidden-edge, source and sink accessors throw until Dj53 has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using IGraph = qAP9.XV3n;
using YNode = qAP9.rAp6;
using YEdge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	internal class BVuu : VVjk
	{
		/// <summary>
		/// Orders a node's edges by their position in the list vj5W assembles; one instance is
		/// reused for every node with a new list.
		/// </summary>
		protected BVuu.cVud embeddingComparer;

		/// <summary>
		/// Sort comparators for the first and second edge sets; both are reused across nodes and
		/// re-centred on each node in vj5W.
		/// </summary>
		protected BVuu.JVui firstSideComparer;

		protected BVuu.CVu7 secondSideComparer;

		/// <summary>
		/// Wrapper given to Dj53; graph is the underlying graph taken from it, and EdgeCostProvider
		/// reads this field whenever it is queried.
		/// </summary>
		protected IGraph planarGraph;

		protected Graph graph;

		/// <summary>
		/// Set by Dj53 and never reset, so after the first run the accessors return whatever the
		/// latest run stored.
		/// </summary>
		protected bool computed;

		protected hV10 nodeOrderer;

		/// <summary>
		/// Only assigned while null: once set, by the pivot node's embedding or by the graph's
		/// uApV, later Dj53 calls keep it.
		/// </summary>
		protected YEdge referenceEdge;

		/// <summary>
		/// First node in the order with a nonzero EApx(); stays null, or keeps an earlier run's
		/// value, if no node qualifies.
		/// </summary>
		protected YNode pivotNode;

		protected Phhn hiddenEdges;

		protected YNode sourceNode;

		protected YNode sinkNode;

		/// <summary>
		/// optimizeOrder switches on repeated ordering rounds in a(int[], TV3B); maxRounds caps
		/// them, 50 by default.
		/// </summary>
		private bool optimizeOrder = false;

		private int maxRounds = 50;

		public BVuu()
		{
			this.referenceEdge = null;
			this.pivotNode = null;
			this.sourceNode = null;
			this.sinkNode = null;
			this.computed = false;
			this.firstSideComparer = new BVuu.JVui();
			this.secondSideComparer = new BVuu.CVu7();
			this.embeddingComparer = new BVuu.cVud();
			this.nodeOrderer = new hV10();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool c()
		{
			return this.optimizeOrder;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(bool value)
		{
			this.optimizeOrder = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int d()
		{
			return this.maxRounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value)
		{
			this.maxRounds = value;
		}

		/// <summary>
		/// Throws unless Dj53 has completed; after the empty-graph early return the set is empty
		/// rather than null.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual Phhn e()
		{
			if (!this.computed)
			{
				throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
			}
			return this.hiddenEdges;
		}

		/// <summary>
		/// After the empty-graph early return computed is true, but the node is still null or left
		/// over from an earlier run.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual YNode f1()
		{
			if (!this.computed)
			{
				throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
			}
			return this.sourceNode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual YNode f2()
		{
			if (!this.computed)
			{
				throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
			}
			return this.sinkNode;
		}

		public virtual void Dj53(IGraph b)
		{
			this.planarGraph = b;
			this.graph = b.j();
			// When either yAmf() or vAmy() is 0, Dj53 stops with an empty hidden-edge set and
			// marks itself computed, leaving source, sink, pivot and referenceEdge as they were.
			if (this.graph.yAmf() == 0 || this.graph.vAmy() == 0)
			{
				this.hiddenEdges = new Phhn();
				this.computed = true;
				return;
			}
			// The orderer must get the graph and the flag before a(int[], TV3B) asks it for
			// orders.
			this.nodeOrderer.gd(this.graph);
			this.nodeOrderer.a(this.optimizeOrder);
			// order is indexed by each node's mApJ() and holds 1-based positions once a(int[],
			// TV3B) returns.
			int[] order = new int[this.graph.qAm8()];
			// The planarizer reads integer costs from this provider: planarGraph.d(edge) for an
			// edge, 1 for anything else.
			BVub costs = new BVuu.EdgeCostProvider(this);
			TV3B planarizer = new TV3B(this.graph, costs);
			Cqsf nodeOrder = this.a(order, planarizer);
			// Rerun with the chosen order so that hiddenEdges and the two edge sets read next
			// belong to it, not to the last trial round.
			planarizer.a(nodeOrder, order);
			this.hiddenEdges = planarizer.c();
			NqCc predecessorEdges = this.graph.IjbT();
			NqCc successorEdges = this.graph.IjbT();
			// Both maps get an entry for every node in nodeOrder, null where no neighbouring edge
			// exists.
			this.a(predecessorEdges, successorEdges, nodeOrder);
			Phhn firstEdges = new Phhn(planarizer.a().ri());
			Phhn secondEdges = new Phhn(planarizer.b().ri());
			this.vj5W(firstEdges, secondEdges, predecessorEdges, successorEdges, order);
			// The temporary node maps are passed back through Djb6 once vj5W has used them.
			this.graph.Djb6(predecessorEdges);
			this.graph.Djb6(successorEdges);
			b.cjdR();
			// If vj5W found no pivot edge, the graph's uApV becomes referenceEdge before it goes
			// through cjdR to b.d.
			if (this.referenceEdge == null)
			{
				this.referenceEdge = this.graph.uApV;
			}
			b.d(b.cjdR(this.referenceEdge));
			// computed is set before the yj5J hook, so an override can read the results through
			// the accessors.
			this.computed = true;
			this.yj5J();
		}

		/// <summary>
		/// Picks the node order, fills order with 1-based positions and sets source, sink and
		/// pivot. Without optimization hV10 is asked once. With it, each round asks for a fresh
		/// order, numbers it, runs the planarizer and keeps a copy of the order whenever it reaches
		/// a new minimum of hidden edges; rounds stop at maxRounds or when a round hides nothing.
		/// Optimization needs maxRounds of at least 1, since bestOrder is set only inside the loop.
		/// </summary>
		protected virtual Cqsf a(int[] order, TV3B planarizer)
		{
			Cqsf nodeOrder = new Cqsf();
			Cqsf bestOrder = null;
			if (!this.optimizeOrder)
			{
				this.nodeOrderer.Yj5Q(nodeOrder);
				bestOrder = nodeOrder;
			}
			else
			{
				int minHidden = int.MaxValue;
				int round = 0;
				while (round < this.maxRounds && minHidden > 0)
				{
					this.nodeOrderer.Yj5Q(nodeOrder);
					int index = 1;
					gqJh cursor = nodeOrder.iqsw();
					while (cursor.vj5N())
					{
						order[cursor.qjnJ.mApJ()] = index++;
						cursor.fj57();
					}
					planarizer.a(nodeOrder, order);
					this.hiddenEdges = planarizer.c();
					if (this.hiddenEdges.Count < minHidden)
					{
						minHidden = this.hiddenEdges.Count;
						bestOrder = new Cqsf();
						gqJh copyCursor = nodeOrder.iqsw();
						while (copyCursor.vj5N())
						{
							bestOrder.XqOG(copyCursor.qjnJ);
							copyCursor.fj57();
						}
					}
					// Each round's hidden edges are passed to graph.Ajbj before the next round
					// starts.
					fqJR edgeCursor = this.hiddenEdges.thhs();
					while (edgeCursor.vj5N())
					{
						this.graph.Ajbj(edgeCursor.SjnK);
						edgeCursor.fj57();
					}
					round++;
				}
				// From here on the returned list, source, sink and pivot come from the best copy,
				// not from the orderer's last list.
				nodeOrder = bestOrder;
			}
			// Example: if bestOrder holds nodes whose mApJ() values are 2, 0, 1, then order[2]=1,
			// order[0]=2 and order[1]=3.
			int position = 1;
			gqJh orderCursor = bestOrder.iqsw();
			while (orderCursor.vj5N())
			{
				order[orderCursor.qjnJ.mApJ()] = position++;
				orderCursor.fj57();
			}
			gqJh nodeCursor = nodeOrder.iqsw();
			nodeCursor.nj5c();
			this.sourceNode = nodeCursor.qjnJ;
			nodeCursor.wj5d();
			this.sinkNode = nodeCursor.qjnJ;
			nodeCursor = nodeOrder.iqsw();
			// The loop leaves pivotNode unchanged if no node has a nonzero EApx().
			while (nodeCursor.vj5N())
			{
				YNode node = nodeCursor.qjnJ;
				if (node.EApx() != 0)
				{
					this.pivotNode = node;
					break;
				}
				nodeCursor.fj57();
			}
			return nodeOrder;
		}

		/// <summary>
		/// Records, for each node, the edge that joins it to a list neighbour. An edge whose other
		/// end is the node in mqOv(cell) goes to predecessorEdges, and one whose other end is the
		/// node in QqO6(cell) goes to successorEdges. The HqOL and AqOs checks skip the neighbour
		/// lookup for the nodes at the ends of the list. When several edges join the same pair, the
		/// last one seen wins.
		/// </summary>
		protected virtual void a(NqCc predecessorEdges, NqCc successorEdges, Cqsf nodeOrder)
		{
			// The reset pass gives every node an explicit null entry, which vj5W reads as no edge.
			gqJh resetCursor = nodeOrder.iqsw();
			while (resetCursor.vj5N())
			{
				YNode node = resetCursor.qjnJ;
				predecessorEdges.Set(node, null);
				successorEdges.Set(node, null);
				resetCursor.fj57();
			}
			gqJh nodeCursor = nodeOrder.iqsw();
			while (nodeCursor.vj5N())
			{
				YNode node = nodeCursor.qjnJ;
				HhGx cell = nodeOrder.uqOk(node);
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N())
				{
					YEdge edge = edgeCursor.SjnK;
					if (node != (YNode)nodeOrder.HqOL && edge.jAye(node) == (YNode)nodeOrder.mqOv(cell).AhGX)
					{
						predecessorEdges.Set(node, edge);
					}
					else if (node != (YNode)nodeOrder.AqOs && edge.jAye(node) == (YNode)nodeOrder.QqO6(cell).AhGX)
					{
						successorEdges.Set(node, edge);
					}
					edgeCursor.fj57();
				}
				nodeCursor.fj57();
			}
		}

		/// <summary>
		/// Groups edges by endpoint: each edge is appended to the list of its source and to the
		/// list of its target, and a node's list is created with its first edge. Nodes with no edge
		/// in the set keep a null entry, and a self-loop lands twice in one list.
		/// </summary>
		protected virtual void a(Phhn edges, NqCc incidence)
		{
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				YEdge edge = edgeCursor.SjnK;
				YNode source = edge.Source;
				YNode target = edge.Target;
				if (incidence.Get(source) == null)
				{
					Phhn sourceEdges = new Phhn();
					sourceEdges.Add(edge);
					incidence.Set(source, sourceEdges);
				}
				else
				{
					((Phhn)incidence.Get(source)).Add(edge);
				}
				if (incidence.Get(target) == null)
				{
					Phhn targetEdges = new Phhn();
					targetEdges.Add(edge);
					incidence.Set(target, targetEdges);
				}
				else
				{
					((Phhn)incidence.Get(target)).Add(edge);
				}
				edgeCursor.fj57();
			}
		}

		/// <summary>
		/// Builds each node's final edge order as: predecessor edge, first-set edges sorted by
		/// JVui, successor edge, then second-set edges sorted by CVu7. An edge is entered as it is
		/// when the node is its source, otherwise as planarGraph.n(edge). The node's own edges are
		/// then sorted through RApk by their index in this list, using cVud.
		/// </summary>
		protected virtual void vj5W(Phhn firstEdges, Phhn secondEdges, NqCc predecessorEdges, NqCc successorEdges, int[] order)
		{
			NqCc firstIncidence = this.graph.IjbT();
			NqCc secondIncidence = this.graph.IjbT();
			this.a(firstEdges, firstIncidence);
			this.a(secondEdges, secondIncidence);
			// sj5X runs planarGraph.GjMK on every graph edge before any planarGraph.n lookup
			// below.
			this.sj5X();
			// Both comparators read the same 1-based order array; the centre node is set per node
			// just before each sort.
			this.firstSideComparer.a(order);
			this.secondSideComparer.a(order);
			gqJh nodeCursor = this.graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				YNode node = nodeCursor.qjnJ;
				Phhn embedding = new Phhn();
				Phhn firstSide = (Phhn)firstIncidence.Get(node);
				if (firstSide != null)
				{
					this.firstSideComparer.a(node);
					firstSide.iqOg(this.firstSideComparer);
				}
				Phhn secondSide = (Phhn)secondIncidence.Get(node);
				if (secondSide != null)
				{
					this.secondSideComparer.a(node);
					secondSide.iqOg(this.secondSideComparer);
				}
				YEdge predecessorEdge = (YEdge)predecessorEdges.Get(node);
				if (predecessorEdge != null)
				{
					if (predecessorEdge.Source == node)
					{
						embedding.Add(predecessorEdge);
					}
					else
					{
						embedding.Add(this.planarGraph.n(predecessorEdge));
					}
				}
				if (firstSide != null)
				{
					fqJR firstCursor = firstSide.thhs();
					while (firstCursor.vj5N())
					{
						YEdge edge = firstCursor.SjnK;
						if (edge.Source == node)
						{
							embedding.Add(edge);
						}
						else
						{
							embedding.Add(this.planarGraph.n(edge));
						}
						// For the pivot node, referenceEdge is taken from embedding.AqOs after the
						// first edge from the first set, the successor or the second set is added;
						// the predecessor edge alone never sets it.
						if (node == this.pivotNode && this.referenceEdge == null)
						{
							this.referenceEdge = (YEdge)embedding.AqOs;
						}
						firstCursor.fj57();
					}
				}
				YEdge successorEdge = (YEdge)successorEdges.Get(node);
				if (successorEdge != null)
				{
					if (successorEdge.Source == node)
					{
						embedding.Add(successorEdge);
					}
					else
					{
						embedding.Add(this.planarGraph.n(successorEdge));
					}
					if (node == this.pivotNode && this.referenceEdge == null)
					{
						this.referenceEdge = (YEdge)embedding.AqOs;
					}
				}
				if (secondSide != null)
				{
					fqJR secondCursor = secondSide.thhs();
					while (secondCursor.vj5N())
					{
						YEdge edge = secondCursor.SjnK;
						if (edge.Source == node)
						{
							embedding.Add(edge);
						}
						else
						{
							embedding.Add(this.planarGraph.n(edge));
						}
						if (node == this.pivotNode && this.referenceEdge == null)
						{
							this.referenceEdge = (YEdge)embedding.AqOs;
						}
						secondCursor.fj57();
					}
				}
				// The comparator holds this node's list only until the next iteration replaces it.
				this.embeddingComparer.a(embedding);
				node.RApk(this.embeddingComparer);
				nodeCursor.fj57();
			}
			this.graph.Djb6(firstIncidence);
			this.graph.Djb6(secondIncidence);
		}

		protected virtual void sj5X()
		{
			Phhn edges = new Phhn(this.graph.Cjbp());
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				this.planarGraph.GjMK(edgeCursor.SjnK);
				edgeCursor.fj57();
			}
		}

		/// <summary>
		/// Hook called at the end of Dj53 after computed is set; empty here.
		/// </summary>
		public virtual void yj5J()
		{
		}

		/// <summary>
		/// Debug dump: prints each graph node with its 1-based position from order.
		/// </summary>
		protected virtual void c(int[] order)
		{
			XqsQ.b(0, "VERTEX ORDER");
			gqJh nodeCursor = this.graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				YNode node = nodeCursor.qjnJ;
				XqsQ.b(0, "Node: " + node + " index: " + order[node.mApJ()].ToString());
				nodeCursor.fj57();
			}
		}

		/// <summary>
		/// Debug dump of the two edge sets, followed by the current hiddenEdges.
		/// </summary>
		protected virtual void a(Lqf3 firstSet, Lqf3 secondSet)
		{
			XqsQ.b(0, "EDGE PARTITION RESULT");
			XqsQ.b(0, "SET ONE");
			for (int i = 0; i < firstSet.Count; i++)
			{
				XqsQ.b(0, " edge: " + firstSet[i]);
			}
			XqsQ.b(0, "SET TWO");
			for (int i = 0; i < secondSet.Count; i++)
			{
				XqsQ.b(0, " edge: " + secondSet[i]);
			}
			XqsQ.b(0, "HIDDEN EDGES");
			fqJR edgeCursor = this.hiddenEdges.thhs();
			while (edgeCursor.vj5N())
			{
				XqsQ.b(0, " edge: " + edgeCursor.SjnK);
				edgeCursor.fj57();
			}
		}

		/// <summary>
		/// Debug dump that prints, per node, its successor and predecessor edges and its edges in
		/// both incidence maps; a set whose list is null prints nothing.
		/// </summary>
		protected virtual void a(NqCc firstIncidence, NqCc secondIncidence, XqXT predecessorEdges, XqXT successorEdges)
		{
			XqsQ.b(0, "INCIDENT EDGES");
			gqJh nodeCursor = this.graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				YNode node = nodeCursor.qjnJ;
				XqsQ.b(0, " Node: " + node + " ->: " + ((YEdge)successorEdges.Get(node)));
				XqsQ.b(0, " Node: " + node + " <-: " + ((YEdge)predecessorEdges.Get(node)));
				Phhn edges = (Phhn)firstIncidence.Get(node);
				if (edges != null)
				{
					fqJR firstCursor = edges.thhs();
					while (firstCursor.vj5N())
					{
						XqsQ.b(0, "  MIS1: Node: " + node + " Edge: " + firstCursor.SjnK);
						firstCursor.fj57();
					}
				}
				edges = (Phhn)secondIncidence.Get(node);
				if (edges != null)
				{
					fqJR secondCursor = edges.thhs();
					while (secondCursor.vj5N())
					{
						XqsQ.b(0, "  MIS2: Node: " + node + " Edge: " + secondCursor.SjnK);
						secondCursor.fj57();
					}
				}
				nodeCursor.fj57();
			}
		}

		/// <summary>
		/// Cost source for TV3B. Only GetInt is overridden, so the other typed reads fall back to
		/// the BVub defaults. It reads owner.planarGraph at call time, which Dj53 sets before it
		/// builds the planarizer.
		/// </summary>
		private sealed class EdgeCostProvider : BVub
		{
			private readonly BVuu owner;

			public EdgeCostProvider(BVuu owner)
			{
				this.owner = owner;
			}

			public override int GetInt(object b)
			{
				if (b is YEdge)
				{
					return this.owner.planarGraph.d((YEdge)b);
				}
				return 1;
			}
		}

		/// <summary>
		/// Orders a centre node's edges by the position of their other endpoint in order. Pairs on
		/// the same side of the centre sort in descending order, and a pair straddling the centre
		/// puts the lower index first, so neighbours below come before those above. Example: centre
		/// 5 with neighbours 2, 3, 7, 8 sorts as 3, 2, 8, 7. Two edges to the same neighbour
		/// compare as equal.
		/// </summary>
		public class JVui : IComparer<object>
		{
			internal YNode center;

			internal int[] order;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(int[] value)
			{
				this.order = value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(YNode value)
			{
				this.center = value;
			}

			public virtual int Compare(object b, object f)
			{
				YEdge first = (YEdge)b;
				YEdge second = (YEdge)f;
				// Needs order and center set first; the centre's own index serves only to tell the
				// two sides apart.
				int centerIndex = this.order[this.center.mApJ()];
				int firstIndex = this.order[first.jAye(this.center).mApJ()];
				int secondIndex = this.order[second.jAye(this.center).mApJ()];
				if (firstIndex == secondIndex)
				{
					return 0;
				}
				bool sameSide = (firstIndex < centerIndex && secondIndex < centerIndex) || (firstIndex > centerIndex && secondIndex > centerIndex);
				if (sameSide)
				{
					return firstIndex < secondIndex ? 1 : -1;
				}
				return firstIndex < secondIndex ? -1 : 1;
			}
		}

		/// <summary>
		/// Mirror of JVui: pairs on the same side sort in ascending order, and a straddling pair
		/// puts the higher index first, so neighbours above the centre lead. Example: centre 5 with
		/// neighbours 2, 3, 7, 8 sorts as 7, 8, 2, 3.
		/// </summary>
		public class CVu7 : IComparer<object>
		{
			internal YNode center;

			internal int[] order;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(YNode value)
			{
				this.center = value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(int[] value)
			{
				this.order = value;
			}

			public virtual int Compare(object b, object f)
			{
				YEdge first = (YEdge)b;
				YEdge second = (YEdge)f;
				int centerIndex = this.order[this.center.mApJ()];
				int firstIndex = this.order[first.jAye(this.center).mApJ()];
				int secondIndex = this.order[second.jAye(this.center).mApJ()];
				if (firstIndex == secondIndex)
				{
					return 0;
				}
				bool sameSide = (firstIndex < centerIndex && secondIndex < centerIndex) || (firstIndex > centerIndex && secondIndex > centerIndex);
				if (sameSide)
				{
					return firstIndex < secondIndex ? -1 : 1;
				}
				return firstIndex < secondIndex ? 1 : -1;
			}
		}

		/// <summary>
		/// Ranks two edges by their IndexOf positions in the list set through a(Phhn), compared
		/// with aA0I.a.
		/// </summary>
		public class cVud : IComparer<object>
		{
			internal Phhn edges;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(Phhn value)
			{
				this.edges = value;
			}

			public virtual int Compare(object b, object f)
			{
				YEdge first = (YEdge)b;
				YEdge second = (YEdge)f;
				return aA0I.a(this.edges.IndexOf(first), this.edges.IndexOf(second));
			}
		}
	}
}
