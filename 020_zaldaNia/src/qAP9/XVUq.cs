/*
 * Finds, around each flagged node, pairs of neighbouring edge targets that should be joined, and
 * later inserts those joining edges into the graph. Method a walks the nodes and fills the shared
 * pair list. Method b must be called afterwards; it reads that list back to front and adds an edge
 * only where exactly one qualifying edge sits at each end and both lie on the same face. Both
 * steps choose which edges qualify by whether the flagged node has a single marked or a single
 * unmarked edge, as counted by CountEdges.
 */
using Edge = zaldaNia.Algorithms.Edge;
using Graph = zaldaNia.Algorithms.Graph;

namespace qAP9
{
	///
	/// <summary>
	/// Collects pairs of nodes that should be joined and inserts the joining edges.
	/// </summary>
	internal class XVUq
	{
		/// <summary>
		/// Triple recorded by a: the flagged node whose edges were walked and the two edge targets
		/// to join, which b reads back through a(), b() and c().
		/// </summary>
		internal class SVUP
		{
			private rAp6 leaf;
			private rAp6 source;
			private rAp6 target;

			internal SVUP(rAp6 leaf, rAp6 source, rAp6 target)
			{
				this.leaf = leaf;
				this.source = source;
				this.target = target;
			}

			public virtual rAp6 a()
			{
				return leaf;
			}

			public virtual rAp6 b()
			{
				return source;
			}

			public virtual rAp6 c()
			{
				return target;
			}
		}

		private NqCc inlineExtern;
		/// <summary>
		/// Filled by a and consumed by b, and never cleared here, so a second call to a keeps the
		/// earlier pairs.
		/// </summary>
		private Lqf3 joinNodesList = new Lqf3();
		private kVFp treeListener;
		private XqXT bicoBlockBackup;


		public XVUq(NqCc inlineExtern, kVFp treeListener, XqXT bicoBlockBackup)
		{
			this.inlineExtern = inlineExtern;
			this.treeListener = treeListener;
			this.bicoBlockBackup = bicoBlockBackup;
		}

		///
		/// <summary>
		/// Collects the pairs of consecutive edge targets around each marked node
		/// that should be joined by an edge.
		/// </summary>
		/// <param name="A_0"> the graph which has to be examined. </param>
		public virtual void  a(XV3n A_0)
		{
			IDataProvider graphSearcher = A_0.j().ijb7(zVpf.wVpw);
			gqJh leaves = A_0.j().Vjbm();
			while (leaves.vj5N())
			{
				rAp6 node = leaves.qjnJ;
				if (inlineExtern.GetBool(node))
				{
					fqJR iterator = node.BApE(null);
					if (graphSearcher.Get(node) != null)
					{
						int[] counts = CountEdges(node, A_0);
						// A node with exactly two edges, one of each kind, sets both flags; the
						// unmarked branch then wins, and the filter below accepts every edge.
						bool singleMarked = counts[0] == 1;
						bool singleUnmarked = counts[1] == 1;
						Edge tree = null;
						if (singleUnmarked)
						{
							tree = treeListener.a(node);
						}
						else if (singleMarked)
						{
							tree = treeListener.b(node);
						}
						if (tree != null)
						{
							// Move to the tree edge, then step once past it; the walk below ends
							// only when it comes back around to the tree edge, so the tree edge
							// itself is never tested.
							while (iterator.vj5N() && iterator.SjnK != tree)
							{
								iterator.qjnW();
							}
							rAp6 iter = tree.Target;
							iterator.qjnW();
							while (iterator.SjnK != tree)
							{
								Edge outEdge = iterator.SjnK;
								rAp6 prev = iter;
								// Only edges of the kind opposite to the single one count. prev is
								// the target of the previous accepted edge, starting from the tree
								// edge's target, so each pair joins the targets of two consecutive
								// accepted edges.
								if ((A_0.Sj52(outEdge) & singleUnmarked) || (!A_0.Sj52(outEdge) & singleMarked))
								{
									iter = outEdge.Target;
									if (A_0.BjeZ(prev) && A_0.BjeZ(iter))
									{
										joinNodesList.Add(new XVUq.SVUP(node, prev, iter));
									}
								}
								iterator.qjnW();
							}
						}
					}
				}
				leaves.fj57();
			}
		}

		private int[] CountEdges(rAp6 node, XV3n graph)
		{
			int[] counts = new int[2];
			fqJR iterator = node.BApE(null);
			while (iterator.vj5N())
			{
				if (graph.Sj52(iterator.SjnK))
				{
					counts[0]++;
				}
				else
				{
					counts[1]++;
				}
				iterator.fj57();
			}
			return counts;
		}

		///
		/// <summary>
		/// Inserts an edge between each collected node pair whose connecting edges lie on the same face.
		/// </summary>
		/// <param name="A_0"> the graph on which the edges should be inserted. </param>
		/// <returns> the newly inserted edges. </returns>
		public virtual Phhn b(XV3n A_0)
		{
			Phhn newEdges = new Phhn();
			Graph graph = A_0.j();
			for (int i = joinNodesList.get_Count() - 1; i >= 0; i--)
			{
				XVUq.SVUP joinInfo = (XVUq.SVUP) joinNodesList.get_Item(i);
				rAp6 src = joinInfo.b();
				rAp6 tgt = joinInfo.c();
				Edge existingEdge = src.MApN(tgt);
				// If src and tgt are already adjacent, nothing is inserted and the existing edge
				// only gets its flag set.
				if (existingEdge != null)
				{
					bicoBlockBackup.SetBool(existingEdge, true);
					continue;
				}
				Edge srcEdge = null;
				Edge srcMirror = null;
				int matches = 0;
				// Selects the tree value to look for: 2 when the leaf has exactly one marked edge,
				// 1 otherwise.
				bool singleMarked = CountEdges(joinInfo.a(), A_0)[0] == 1;
				fqJR srcIterator = src.BApE(null);
				while (srcIterator.vj5N())
				{
					Edge edge = srcIterator.SjnK;
					if ((treeListener.a(edge) == 2 & singleMarked) || (treeListener.a(edge) == 1 && !singleMarked))
					{
						srcEdge = edge;
						// Stepping back and then forward takes the mirror of the edge just before
						// the match and returns the iterator to the match. If several edges
						// qualify, the last one wins.
						srcIterator.RjnX();
						srcMirror = A_0.n(srcIterator.SjnK);
						srcIterator.qjnW();
						matches++;
					}
					srcIterator.fj57();
				}
				Edge tgtEdge = null;
				fqJR tgtIterator = tgt.BApE(null);
				while (tgtIterator.vj5N())
				{
					Edge edge = tgtIterator.SjnK;
					if ((treeListener.a(edge) == 2 & singleMarked) || (treeListener.a(edge) == 1 && !singleMarked))
					{
						tgtEdge = edge;
						matches++;
					}
					tgtIterator.fj57();
				}
				if (tgtEdge != null && srcEdge != null)
				{
					VVY4 tgtFace = A_0.cjdR(A_0.n(tgtEdge));
					VVY4 srcFace = A_0.cjdR(srcEdge);
					// matches counts hits at both ends, so 2 with both edges found means exactly
					// one at src and one at tgt; for example, two hits at src and one at tgt gives
					// 3, and nothing is inserted.
					if (matches == 2 && srcFace == tgtFace)
					{
						Edge newEdge = graph.fjbV(src, tgt);
						bicoBlockBackup.SetBool(newEdge, true);
						newEdges.Add(newEdge);
						treeListener.a(newEdge, 0);
						A_0.Kj26(newEdge);
						Edge tgtMirror = A_0.n(tgtEdge);
						// The new edge, already given tree value 0, is passed to A_0.a together
						// with the shared face and the two mirror edges.
						A_0.a(srcFace, newEdge, srcMirror, tgtMirror);
					}
				}
			}
			return newEdges;
		}
	}

}
