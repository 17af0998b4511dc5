/*
 * Finds tree-shaped parts of a general graph, tests whether a graph is a tree in the directed or
 * undirected sense, picks a root or centre node, and computes per-node subtree sizes and depths.
 * whuM reorients edges away from a root through ghuN and reverses them back before returning. The
 * subtree walks follow out-edges through GApt and gAyd, and parents through CApn, so they expect
 * edges that point away from the root. Up to RecursionThreshold nodes the recursive variants run,
 * and above it the stack-based ones do. Per-node arrays are indexed by mApJ() and sized by yAmf().
 */
namespace qAP9 {
	using System;

	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	public static class ahuU {
		/// <summary>
		/// For each list in treeNodes, which hhuT computes when it is null, collects the edges with
		/// both ends in that list and skips edges for which gAy7() is true. Entry i of the result
		/// belongs to list i.
		/// </summary>
		[NotNull]
		public static Phhn[] IhuF(
				[NotNull] Graph graph,
				[CanBeNull] Cqsf[] treeNodes = null) {

			if (treeNodes == null) {
				treeNodes = hhuT(graph);
			}
			Phhn[] edges = new Phhn[treeNodes.Length];
			int[] nodeTreeIndices = new int[graph.yAmf()];
			// Tree indices start at 1 because the int array starts at 0, and 0 must mean "in no
			// list yet". Marks are overwritten rather than cleared, so a node from an earlier list
			// never matches the current treeIndex.
			int treeIndex = 1;
			for (int i = 0; i < treeNodes.Length; ++i) {
				Cqsf treeNodeList = treeNodes[i];
				Phhn treeEdges = new Phhn();
				// The first pass marks every member before the edge pass, so an edge to a member
				// listed later in the same list is still recognized.
				for (gqJh nodeIter = treeNodeList.iqsw(); nodeIter.vj5N(); nodeIter.fj57()) {
					nodeTreeIndices[nodeIter.qjnJ.mApJ()] = treeIndex;
				}
				for (gqJh nodeIter = treeNodeList.iqsw(); nodeIter.vj5N(); nodeIter.fj57()) {
					rAp6 n = nodeIter.qjnJ;
					for (fqJR edgeIter = n.BApE(null); edgeIter.vj5N(); edgeIter.fj57()) {
						Edge edge = edgeIter.SjnK;
						if (nodeTreeIndices[edge.jAye(n).mApJ()] != treeIndex) continue;
						if (edge.gAy7()) continue;
						treeEdges.zqOU(edge);
					}
				}
				edges[i] = treeEdges;
				++treeIndex;
			}
			return edges;
		}

		/// <summary>
		/// Collects the nodes of the maximal directed trees of the given graph.
		/// Each list starts with the node at which its trees are rooted.
		/// </summary>
		[NotNull]
		public static Cqsf[] hhuT([NotNull] Graph graph) {
			// openChildCount starts at each node's XApW() and counts the children not yet known to
			// head a pure tree below. Leaves with XApW() 0 and exactly one YAp5() are the seeds.
			// Example: with r→a, a→b, a→c and no in-edge at r, b and c drop a's count from 2 to 0.
			// a is then queued and drops r's count to 0, and the final pass emits the list r, a,
			// b, c.
			int[] openChildCount = new int[graph.yAmf()];
			qqOh treeNodes = new qqOh();
			Cqsf solverNodes = new Cqsf();
			for (gqJh nodeIter = graph.Vjbm(); nodeIter.vj5N(); nodeIter.fj57()) {
				rAp6 n = nodeIter.qjnJ;
				openChildCount[n.mApJ()] = n.XApW();
				if (n.XApW() == 0 && n.YAp5() == 1) {
					solverNodes.XqOG(n);
				}
			}

			// A finished node closes one child slot of its single predecessor CApn.Source. That
			// predecessor is queued once all its children are closed and it has at most one
			// YAp5(). Nodes with no YAp5() stop the climb.
			while (!solverNodes.kqOp()) {
				rAp6 n = solverNodes.GqsS();
				if (n.YAp5() <= 0) continue;
				rAp6 predSource = n.CApn.Source;
				openChildCount[predSource.mApJ()]--;
				if (predSource.YAp5() <= 1 && openChildCount[predSource.mApJ()] == 0) {
					solverNodes.XqOG(predSource);
				}
			}

			// A node with all children closed heads its own list only if a unique predecessor
			// cannot absorb it (its YAp5() is not 1) and it has children. A node with only some
			// children closed heads a list of itself plus those closed children that have one
			// YAp5(), each followed by its descendants from Fhu7. Nodes without children never
			// head a list.
			for (gqJh nodeIter = graph.Vjbm(); nodeIter.vj5N(); nodeIter.fj57()) {
				rAp6 n = nodeIter.qjnJ;
				int openChildren = openChildCount[n.mApJ()];
				if (openChildren == 0) {
					if (n.YAp5() != 1 && n.XApW() > 0) {
						Cqsf l = new Cqsf();
						l.XqOG(n);
						Fhu7(n, l);
						treeNodes.XqOG(l);
					}
				} else if (openChildren > 0 && openChildren < n.XApW()) {
					Cqsf l = new Cqsf();
					l.XqOG(n);
					for (gqJh succIter = n.LApb(); succIter.vj5N(); succIter.fj57()) {
						rAp6 succ = succIter.qjnJ;
						if (openChildCount[succ.mApJ()] == 0 && succ.YAp5() == 1) {
							l.XqOG(succ);
							Fhu7(succ, l);
						}
					}
					treeNodes.XqOG(l);
				}
			}
			return (Cqsf[])treeNodes.fqOd(new Cqsf[treeNodes.Count]);
		}

		/// <summary>
		/// Runs the undirected variant with no edge filter, so every edge counts.
		/// </summary>
		[NotNull]
		public static Cqsf[] Mhu0([NotNull] Graph graph) {
			return CollectUndirectedTreeNodes(graph, null);
		}

		/// <summary>
		/// Peels the graph from its degree-one nodes. Each peeled node hands its gathered nodes and
		/// itself to its neighbour, so the node where peeling stops collects the tree hanging off
		/// it. When edgeSubset is given, only edges for which GetBool is true count. Example: for a
		/// path a–b–c with c on a cycle, a is peeled into b, then b, now of degree one, into c. c
		/// still has two cycle edges, so it heads a list holding a and b.
		/// </summary>
		[NotNull]
		internal static Cqsf[] CollectUndirectedTreeNodes([NotNull] Graph graph, [CanBeNull] IDataProvider edgeSubset) {
			Cqsf[] treeComponentNodes = new Cqsf[graph.yAmf()];
			Phhn[] remainingEdges = new Phhn[graph.yAmf()];
			qqOh treeComponentSet = new qqOh();
			Cqsf stack = new Cqsf();

			for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
				int nodeIndex = nodesIter.qjnJ.mApJ();
				treeComponentNodes[nodeIndex] = new Cqsf();
				remainingEdges[nodeIndex] = new Phhn();

				for (fqJR edgeIter = nodesIter.qjnJ.QApv(); edgeIter.vj5N(); edgeIter.fj57()) {
					if (edgeSubset != null && !edgeSubset.GetBool(edgeIter.SjnK)) {
						continue;
					}
					remainingEdges[nodeIndex].Add(edgeIter.SjnK);
				}

				if (remainingEdges[nodeIndex].Count == 1) {
					stack.XqOG(nodesIter.qjnJ);
				}
			}

			while (!stack.kqOp()) {
				rAp6 n = stack.GqsS();
				// A popped node's own edge list never shrinks. A count of 0 therefore only arises
				// when a neighbour peeled earlier took its last edge, as with two nodes joined by
				// one edge. The one popped second is skipped here and stays as the survivor.
				if (remainingEdges[n.mApJ()].Count == 0) continue;
				Edge edge = remainingEdges[n.mApJ()].thhs().SjnK;
				rAp6 target = edge.jAye(n);
				treeComponentNodes[target.mApJ()].sqOo(treeComponentNodes[n.mApJ()]);
				treeComponentNodes[target.mApJ()].XqOG(n);
				remainingEdges[target.mApJ()].Remove(edge);
				// A neighbour left with 0 edges is not queued; its last neighbour has just emptied
				// it, so it remains as a survivor.
				if (remainingEdges[target.mApJ()].Count != 1) continue;
				stack.XqOG(target);
			}

			for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
				int componentIndex = nodesIter.qjnJ.mApJ();
				// Only nodes that received at least one peeled node produce a list, and bqOR adds
				// the node itself to it.
				if (treeComponentNodes[componentIndex].Count <= 0) continue;

				treeComponentNodes[componentIndex].bqOR(nodesIter.qjnJ);
				treeComponentSet.Add(treeComponentNodes[componentIndex]);
			}

			return (Cqsf[])treeComponentSet.fqOd(new Cqsf[treeComponentSet.Count]);
		}

		/// <summary>
		/// True when Rhuv accepts the graph and no node has XApW() above maxOutDegree.
		/// </summary>
		public static bool thu6([NotNull] Graph graph, int maxOutDegree) {
			if (!Rhuv(graph)) return false;
			for (gqJh nodeIter = graph.Vjbm(); nodeIter.vj5N(); nodeIter.fj57()) {
				rAp6 n = nodeIter.qjnJ;
				if (n.XApW() > maxOutDegree) return false;
			}
			return true;
		}

		public static bool Rhuv([NotNull] Graph graph) {
			if (graph.fAm4()) return true;
			if (graph.qAm8() != graph.E + 1) return false;
			bool rootFound = false;
			for (gqJh nodeIter = graph.Vjbm(); nodeIter.vj5N(); nodeIter.fj57()) {
				rAp6 n = nodeIter.qjnJ;
				if (n.YAp5() == 0) {
					if (rootFound) return false;
					rootFound = true;
				} else if (n.YAp5() != 1) {
					return false;
				}
			}
			if (!AhRC.khRs(graph)) return false;
			// rootFound is checked last because the loop can finish without meeting any node with
			// YAp5() 0, for example when every node has exactly one.
			return rootFound;
		}

		/// <summary>
		/// Determines whether the given graph is a tree when the directions of its edges are ignored.
		/// </summary>
		public static bool vhuB([NotNull] Graph graph) {
			// The count comparison runs first, so the traversal only happens when qAm8() equals E
			// + 1. Any abort by TreeCheckTraverser becomes false.
			if (graph.fAm4()) return true;
			if (graph.qAm8() != graph.E + 1) return false;

			ahuU.TreeCheckTraverser traverser = new ahuU.TreeCheckTraverser();
			try {
				traverser.Start(graph);
				return true;
			} catch (InvalidInputException) {
				return false;
			}
		}

		/// <summary>
		/// An empty graph is accepted at once. Otherwise any node with YAp5() above 1 gives false,
		/// and the remaining cases are decided by ihRE.fhRe.
		/// </summary>
		public static bool GhuE([NotNull] Graph graph) {
			if (!graph.fAm4()) {
				for (gqJh nodeIter = graph.Vjbm(); nodeIter.vj5N(); nodeIter.fj57()) {
					if (nodeIter.qjnJ.YAp5() > 1) {
						return false;
					}
				}
			} else {
				return true;
			}
			return ihRE.fhRe(graph);
		}

		/// <summary>
		/// Undirected graphs pass when Hhhj.Hhh3(graph, false) yields an empty list; directed ones
		/// are delegated to GhuE.
		/// </summary>
		public static bool Hhue([NotNull] Graph graph, bool directed) {
			if (graph.fAm4()) {
				return true;
			} else if (!directed) {
				return Hhhj.Hhh3(graph, false).kqOp();
			} else {
				return GhuE(graph);
			}
		}

		/// <summary>
		/// In the undirected case, leaves are nodes with EApx() equal to 1, so an isolated node is
		/// left out. In the directed case they are nodes with XApW() 0, so a lone node is included.
		/// </summary>
		[NotNull]
		public static Cqsf xhu2([NotNull] Graph tree, bool directed) {
			Cqsf result = new Cqsf();
			for (gqJh iter = tree.Vjbm(); iter.vj5N(); iter.fj57()) {
				rAp6 n = iter.qjnJ;
				if (!directed) {
					if (n.EApx() == 1) {
						result.Add(n);
					}
				} else {
					if (n.XApW() == 0) {
						result.Add(n);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A one-node tree returns aApH directly; otherwise the middle of a longest path is taken.
		/// Index Count / 2 picks the centre of 5 nodes (index 2) and the later of the two middle
		/// nodes of 4 (also index 2).
		/// </summary>
		[NotNull]
		public static rAp6 Khub([NotNull] Graph tree) {
			if (tree.qAm8() == 1) {
				return tree.aApH;
			}
			Cqsf majorNodePath = GetDiameterPath(tree);
			return (rAp6)majorNodePath[majorNodePath.Count / 2];
		}

		/// <summary>
		/// Two sweeps: a node from the last layer that lhln returns from aApH becomes one end. A
		/// node from the last layer seen from that end becomes the other. thjb.Khji and thjb.Ghjk
		/// turn the two ends into the node list that Khub indexes.
		/// </summary>
		private static Cqsf GetDiameterPath(Graph tree) {
			Cqsf[] firstLayers = hhlL.lhln(tree, new Cqsf(tree.aApH));
			rAp6 start = firstLayers[firstLayers.Length - 1].CqsZ();
			Cqsf[] secondLayers = hhlL.lhln(tree, new Cqsf(start));
			rAp6 end = secondLayers[secondLayers.Length - 1].CqsZ();
			return thjb.Ghjk(thjb.Khji(tree, start, end, false));
		}

		/// <summary>
		/// Prefers the unique node with YAp5() 0, then the unique node with XApW() 0. When neither
		/// is unique, it falls back to the pair-count choice of whuM.
		/// </summary>
		[NotNull]
		public static rAp6 vhui([NotNull] Graph tree) {
			gqJh iter = tree.Vjbm();
			rAp6 candidate = null;
			int numCandidates = 0;

			for (iter.nj5c(); iter.vj5N(); iter.fj57()) {
				if (iter.qjnJ.YAp5() == 0) {
					candidate = iter.qjnJ;
					numCandidates++;
				}
			}
			if (numCandidates == 1) return candidate;

			numCandidates = 0;
			for (iter.nj5c(); iter.vj5N(); iter.fj57()) {
				if (iter.qjnJ.XApW() == 0) {
					candidate = iter.qjnJ;
					numCandidates++;
				}
			}
			if (numCandidates == 1) return candidate;
			return whuM(tree);
		}

		/// <summary>
		/// Reorients the tree away from aApH and picks the node lying on the most paths between
		/// other node pairs, writing each node's pair count into intWeight. When intWeight is null,
		/// a map that uhOT.lhOB builds from a new array receives the counts, so the caller never
		/// sees them.
		/// </summary>
		[NotNull]
		public static rAp6 whuM([NotNull] Graph tree, [CanBeNull] NqCc intWeight = null) {
			if (intWeight == null) {
				intWeight = uhOT.lhOB(new int[tree.yAmf()]);
			}

			rAp6 root = tree.aApH;
			int[] subtreeSizes = new int[tree.yAmf()];
			Mqfm.b(subtreeSizes, -1);
			Phhn reversedEdges = ghuN(tree, root);

			rAp6 centroid;
			// Small trees use recursion, whose depth can reach the node count; larger ones use the
			// stack-based walk. Ties go to the first maximum in each variant's own visiting order.
			if (tree.qAm8() <= RecursionThreshold) {
				rAp6[] centroidResult = new rAp6[1];
				FindCentroidRecursive(root, intWeight, centroidResult, subtreeSizes, -1);
				centroid = centroidResult[0];
			} else {
				centroid = FindCentroidIterative(root, intWeight);
			}

			// Undoes ghuN so that the caller's tree keeps its original edge directions.
			for (fqJR iter = reversedEdges.thhs(); iter.vj5N(); iter.fj57()) {
				tree.ReverseEdge(iter.SjnK);
			}

			return centroid;
		}

		/// <summary>
		/// Post-order over out-edges. For a node with S descendants in a tree of N nodes, S × (N −
		/// 1 − S) counts pairs with one end below the node and one outside. The sibling products
		/// add pairs whose ends lie in two different child subtrees. Example: on the path a→b→c, c
		/// gets 0, b gets 1 × (3 − 1 − 1) = 1 and a gets 2 × 0 = 0, so b is chosen.
		/// </summary>
		private static int FindCentroidRecursive(rAp6 node, NqCc pairCountMap, rAp6[] centroid, int[] subtreeSizes, int maxPairCount) {
			int subtreeTotalWeight = 0;
			for (Edge iter = node.GApt; iter != null; iter = iter.gAyd) {
				rAp6 target = iter.Target;
				int targetMaxPairCount = FindCentroidRecursive(target, pairCountMap, centroid, subtreeSizes, maxPairCount);
				if (targetMaxPairCount > maxPairCount) maxPairCount = targetMaxPairCount;
				subtreeTotalWeight += subtreeSizes[target.mApJ()];
			}

			int pairCount = subtreeTotalWeight * (node.Graph.qAm8() - 1 - subtreeTotalWeight);
			for (Edge outIter = node.GApt; outIter != null; outIter = outIter.gAyd) {
				rAp6 target = outIter.Target;
				for (Edge otherIter = outIter.gAyd; otherIter != null; otherIter = otherIter.gAyd) {
					rAp6 otherTarget = otherIter.Target;
					pairCount += subtreeSizes[target.mApJ()] * subtreeSizes[otherTarget.mApJ()];
				}
			}

			pairCountMap.SetInt(node, pairCount);
			subtreeSizes[node.mApJ()] = subtreeTotalWeight + 1;

			if (pairCount > maxPairCount) {
				maxPairCount = pairCount;
				centroid[0] = node;
			}

			return maxPairCount;
		}

		/// <summary>
		/// Computes the same counts as the recursive variant. Going over GetBottomUpNodes ensures
		/// that each child's size is in subtreeSizeMap before its parent reads it.
		/// </summary>
		private static rAp6 FindCentroidIterative(rAp6 root, NqCc pairCountMap) {
			int maxPairCount = -1;
			rAp6 centroid = root;
			int nodeCount = root.Graph.qAm8();
			NqCc subtreeSizeMap = uhOT.chOk();

			for (gqJh iter = GetBottomUpNodes(root).iqsw(); iter.vj5N(); iter.fj57()) {
				rAp6 candidate = iter.qjnJ;
				int candidatePairCount = 0;
				int candidateSubtreeSize = 0;
				for (Edge iterOut = candidate.GApt; iterOut != null; iterOut = iterOut.gAyd) {
					candidateSubtreeSize += subtreeSizeMap.GetInt(iterOut.Target);
					for (Edge otherOut = iterOut.gAyd; otherOut != null; otherOut = otherOut.gAyd) {
						candidatePairCount += subtreeSizeMap.GetInt(iterOut.Target) * subtreeSizeMap.GetInt(otherOut.Target);
					}
				}

				candidatePairCount += candidateSubtreeSize * (nodeCount - 1 - candidateSubtreeSize);

				subtreeSizeMap.SetInt(candidate, candidateSubtreeSize + 1);
				pairCountMap.SetInt(candidate, candidatePairCount);
				if (candidatePairCount > maxPairCount) {
					maxPairCount = candidatePairCount;
					centroid = candidate;
				}
			}
			return centroid;
		}

		/// <summary>
		/// Reverses the edges of the given tree so that all of them point away from the given root
		/// and returns the reversed edges.
		/// </summary>
		[NotNull]
		public static Phhn ghuN([NotNull] Graph tree, [CanBeNull] rAp6 root = null) {
			// Edges collected by ReversalEdgeCollector are reversed only after the traversal ends,
			// so the walk runs on the unchanged graph. The returned edges let a caller reverse
			// them back, as whuM does.
			if (root == null) {
				root = vhui(tree);	
			}
			Phhn reversedEdges = new Phhn();
			ahuU.ReversalEdgeCollector travSpanTree = new ahuU.ReversalEdgeCollector(reversedEdges);
			travSpanTree.CjNK(false);
			travSpanTree.Start(tree, root);
			for (fqJR iter = reversedEdges.thhs(); iter.vj5N(); iter.fj57()) {
				tree.ReverseEdge(iter.SjnK);
			}
			return reversedEdges;
		}

		/// <summary>
		/// Adds the nodes below the given node to the given list in a pre-order depth-first search manner.
		/// </summary>
		public static void Fhu7([NotNull] rAp6 root, [NotNull] Cqsf nodes) {
			// Chooses a variant by comparing yAmf() with RecursionThreshold. Neither variant marks
			// visited nodes, so the nodes below root must form a tree, or a node could be added
			// more than once.
			if (root.Graph.yAmf() > RecursionThreshold) {
				CollectDescendantsIterative(root, nodes);
			} else {
				CollectDescendantsRecursive(root, nodes);
			}
		}

		/// <summary>
		/// Pre-order: each successor is added before the nodes below it.
		/// </summary>
		private static void CollectDescendantsRecursive(rAp6 root, Cqsf nodes) {

			for (gqJh iter = root.LApb(); iter.vj5N(); iter.fj57()) {
				rAp6 n = iter.qjnJ;
				nodes.XqOG(n);
				CollectDescendantsRecursive(n, nodes);
			}
		}

		/// <summary>
		/// A stack seeded with root's successors replaces the recursion. Each popped node is added,
		/// and the Target of each edge reached through LApa and YAyo is pushed. Sibling order may
		/// differ from the recursive variant.
		/// </summary>
		private static void CollectDescendantsIterative(rAp6 root, Cqsf nodes) {
			Cqsf downOrderStack = new Cqsf(root.LApb());
			rAp6 next = null;
			while (!downOrderStack.kqOp()) {
				next = downOrderStack.GqsS();
				nodes.XqOG(next);
				for (Edge outE = next.LApa; outE != null; outE = outE.YAyo) {
					downOrderStack.zqOU(outE.Target);
				}
			}
		}

		/// <summary>
		/// Returns the nearest proper common ancestor of the given nodes in the given tree,
		/// or <c>null</c> if the list of nodes is empty.
		/// </summary>
		[CanBeNull]
		public static rAp6 phuk([NotNull] Graph tree, [NotNull] rAp6 root, bool directedFromRoot, [NotNull] Cqsf nodes) {

			// An empty list gives null, and a first node equal to root gives root.
			if (nodes.Count == 0) {
				return null;
			}

			// The path from the first node up to root is numbered 1, 2, … with root highest, so a
			// larger number means higher up. ancestor starts as the first node's parent because
			// the result must be a proper ancestor.
			int[] numberedNodes = new int[tree.qAm8()];
			gqJh nodeIter = nodes.iqsw();
			rAp6 n = nodeIter.qjnJ;
			if (n == root) {
				return root;
			}

			int nodesIndex = 1;
			while (n != root) {
				numberedNodes[n.mApJ()] = nodesIndex++;
				n = GetParent(n, directedFromRoot);
			}
			numberedNodes[n.mApJ()] = nodesIndex;

			rAp6 ancestor = GetParent(nodeIter.qjnJ, directedFromRoot);
			// A node off the path climbs, marking each unnumbered node 1, until it meets the path;
			// it raises ancestor if the meeting point is higher. A node on the path at or above
			// ancestor raises ancestor to its own parent. The loop stops once ancestor is root.
			// Example: path root(4), p(3), q(2), x(1) with first node x gives ancestor q; a child
			// y of p climbs to p, and 3 > 2, so p is returned.
			for (nodeIter.fj57(); ancestor != root && nodeIter.vj5N(); nodeIter.fj57()) {
				n = nodeIter.qjnJ;
				if (n == root) {
					return root;
				}

				if (numberedNodes[n.mApJ()] < numberedNodes[ancestor.mApJ()]) {
					while (numberedNodes[n.mApJ()] == 0) {
						numberedNodes[n.mApJ()] = 1;
						n = GetParent(n, directedFromRoot);
					}
					// A meeting number of 1 means a node marked by an earlier climb, or the first
					// node itself. Both lie at or below the current ancestor, so ancestor stays.
					if (numberedNodes[n.mApJ()] != 1 && numberedNodes[n.mApJ()] > numberedNodes[ancestor.mApJ()]) {
						ancestor = n;
					}
				} else {
					ancestor = GetParent(n, directedFromRoot);
				}
			}

			return ancestor;
		}

		/// <summary>
		/// Follows the first out-edge when edges point toward the root, and the in-edge CApn when
		/// they point away from it.
		/// </summary>
		private static rAp6 GetParent(rAp6 node, bool directedFromRoot) {
			if (!directedFromRoot) {
				return node.GApt.Target;
			} else {
				return node.CApn.Source;
			}
		}

		/// <summary>
		/// Stores the depth of the subtree rooted at each node of the given tree in the given map.
		/// </summary>
		/// <param name="tree">Tree to be analyzed</param>
		/// <param name="subtreeDepthMap">Storage</param>
		public static void Phuc([NotNull] Graph tree, [NotNull] NqCc subtreeDepthMap) {
			// The node from vhui serves as the top. Depth counts nodes, so a leaf gets 1.
			rAp6 root = vhui(tree);
			if (tree.yAmf() <= RecursionThreshold) {
				CalculateSubtreeDepthsRecursive(root, subtreeDepthMap);
			} else {
				CalculateSubtreeDepthsIterative(root, subtreeDepthMap);
			}
		}

		/// <summary>
		/// Stores the size of the subtree rooted at each node of the given tree in the given map.
		/// </summary>
		public static void yhud([NotNull] Graph tree, [NotNull] NqCc subtreeSizeMap) {
			// Sizes count the node itself, so a leaf gets 1.
			rAp6 root = vhui(tree);
			if (tree.yAmf() <= RecursionThreshold) {
				CalculateSubtreeSizesRecursive(root, subtreeSizeMap);
			} else {
				CalculateSubtreeSizesIterative(root, subtreeSizeMap);
			}
		}

		/// <summary>
		/// Stores the size of the subtree rooted at the given node and at each of its descendants
		/// in the given map and returns the size for the given node.
		/// </summary>
		private static int CalculateSubtreeSizesRecursive(rAp6 node, NqCc subtreeSizeMap) {
			// Follows out-edges through GApt and gAyd, so edges must point away from the root.
			// Example: a root with two leaf children stores 1 for each leaf and 3 for the root.
			int subTreeSize = 1;

			for (Edge outEdgesIter = node.GApt; outEdgesIter != null; outEdgesIter = outEdgesIter.gAyd) {
				rAp6 target = outEdgesIter.Target;
				subTreeSize += CalculateSubtreeSizesRecursive(target, subtreeSizeMap);
			}
			subtreeSizeMap.SetInt(node, subTreeSize);
			return subTreeSize;
		}

		/// <summary>
		/// Stores the depth of the subtree rooted at the given node and at each of its descendants
		/// in the given map and returns the depth for the given node.
		/// </summary>
		private static int CalculateSubtreeDepthsRecursive(rAp6 node, NqCc subtreeDepthMap) {

			// A leaf returns 1, and a root above a chain of two nodes returns 3.
			int mySubTreeDepth = 0;

			for (Edge outEdgesIter = node.GApt; outEdgesIter != null; outEdgesIter = outEdgesIter.gAyd) {
				rAp6 target = outEdgesIter.Target;
				mySubTreeDepth = Math.Max(mySubTreeDepth, CalculateSubtreeDepthsRecursive(target, subtreeDepthMap));
			}
			subtreeDepthMap.SetInt(node, mySubTreeDepth + 1);
			return mySubTreeDepth + 1;
		}

		/// <summary>
		/// Returns the nodes of the subtree rooted at the given node, each node after all of its descendants.
		/// </summary>
		private static Cqsf GetBottomUpNodes(rAp6 root) {
			// Each node is popped after its parent, and bqOR places it ahead of earlier entries,
			// so it precedes its parent. Example: for r with children a and b, r, b and a are
			// popped in that order, giving a, b, r.
			Cqsf result = new Cqsf();

			Cqsf downOrderStack = new Cqsf(root);
			rAp6 current = null;

			while (!downOrderStack.kqOp()) {
				current = downOrderStack.GqsS();
				result.bqOR(current);
				for (Edge outE = current.GApt; outE != null; outE = outE.gAyd) {
					downOrderStack.zqOU(outE.Target);
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the depth of the subtree rooted at the given node and at each of its descendants in the given map.
		/// </summary>
		private static void CalculateSubtreeDepthsIterative(rAp6 root, NqCc subtreeDepthMap) {

			// Before a node is visited, its children have written the largest child depth into its
			// entry, so adding 1 gives its own depth. Values build on what GetInt returns before
			// the call, so the map should read 0 for these nodes at the start. A node without CApn
			// passes nothing upward.
			for (gqJh iter = GetBottomUpNodes(root).iqsw(); iter.vj5N(); iter.fj57()) {
				rAp6 node = iter.qjnJ;
				subtreeDepthMap.SetInt(node, subtreeDepthMap.GetInt(node) + 1);

				if (node.CApn == null) continue;

				rAp6 parent = node.CApn.Source;

				//take over the maximum depth of parent node and node itself
				int depth = Math.Max(subtreeDepthMap.GetInt(parent), subtreeDepthMap.GetInt(node));
				subtreeDepthMap.SetInt(parent, depth);
			}
		}

		/// <summary>
		/// Stores the size of the subtree rooted at the given node and at each of its descendants in the given map.
		/// </summary>
		private static void CalculateSubtreeSizesIterative(rAp6 root, NqCc subtreeSizeMap) {
			// Each node adds 1 to the sizes its children accumulated in its entry, then adds its
			// total to its parent's entry. The map should read 0 for these nodes at the start.
			for (gqJh iter = GetBottomUpNodes(root).iqsw(); iter.vj5N(); iter.fj57()) {
				rAp6 node = iter.qjnJ;
				subtreeSizeMap.SetInt(node, subtreeSizeMap.GetInt(node) + 1);

				if (node.CApn == null) continue;

				rAp6 parent = node.CApn.Source;

				//add the size of the node's subtree to the parent node
				int size = subtreeSizeMap.GetInt(parent) + subtreeSizeMap.GetInt(node);
				subtreeSizeMap.SetInt(parent, size);
			}
		}

		/// <summary>
		/// Node count above which the stack-based variants replace recursion, because recursion
		/// depth can reach the node count.
		/// </summary>
		private static int RecursionThreshold = 100;

		/// <summary>
		/// A traverser that aborts with an exception as soon as the traversed graph turns out not to be a tree.
		/// </summary>
		internal class TreeCheckTraverser : VAWB {
			public TreeCheckTraverser() {
				CjNK(false);
			}
			/// <summary>
			/// A non-tree edge means the graph is not a tree, so the exception ends the traversal
			/// at once.
			/// </summary>
			protected override void ajNt(Edge edge, rAp6 node, bool isTreeEdge) {
				if (!isTreeEdge) throw new InvalidInputException(null);
			}
			/// <summary>
			/// Every vjNL callback also aborts, so vhuB returns false whenever the traversal makes
			/// that call.
			/// </summary>
			protected override void vjNL(rAp6 node) {
				throw new InvalidInputException(null);
			}
		}

		/// <summary>
		/// Collects each tree edge whose Source is the node passed with it; ghuN reverses exactly
		/// these edges.
		/// </summary>
		private sealed class ReversalEdgeCollector : VAWB {
			private readonly Phhn reversedEdges;

			public ReversalEdgeCollector(Phhn reversedEdges) {
				this.reversedEdges = reversedEdges;
			}

			protected override void ajNt(Edge edge, rAp6 node, bool isTreeEdge) {
				if (!isTreeEdge || edge.Source != node) return;
				reversedEdges.zqOU(edge);
			}
		}
	}
}
