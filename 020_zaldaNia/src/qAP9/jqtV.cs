/*
 * Bundles seven graph clustering strategies, each a private UqJ3 with an applicability test
 * Gjns(context) and a run method Bjna that writes BqXD entries, nested by parent pointer, into the
 * caller's node map and returns false if any exception occurs. The static fields wrap each
 * strategy in OqCS, FqrY and cqnA layers, and a() hands out all seven in one list. The two static
 * a overloads decide which strategies apply: one tests whether every edge value is zero, the other
 * whether the graph carries a provider under nhPx.ghP5, which the hierarchical and k-means
 * strategies read as node points. The seed-based strategies pass priority nodes to
 * PriorityBasedAlgorithm through data providers registered on the graph, so registration must come
 * before the inner run and removal after it.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class jqtV
	{
		/// <summary>
		/// The class has only static members; the private constructor keeps it from being
		/// instantiated.
		/// </summary>
		private jqtV() {
		}

		/// <summary>
		/// The list holds the shared static instances, so every call returns the same seven
		/// strategy objects rather than new copies.
		/// </summary>
		internal static IList<object> a() {
			return new Lqf3() { PageRankPriority, LouvainModularity, ComponentPriority, LabelPropagation, EdgeBetweenness, HierarchicalClustering, KMeansClustering };
		}

		/// <summary>
		/// Returns true when there is no map or every edge's value is exactly 0, and false at the
		/// first nonzero value; a graph without edges counts as all zero.
		/// </summary>
		internal static bool a(Graph graph, IDataProvider edgeValueMap) {
			if (edgeValueMap == null) return true;
			for (fqJR edgesIter = graph.Cjbp(); edgesIter.vj5N(); edgesIter.fj57()) {
				if (edgeValueMap.GetDouble(edgesIter.SjnK) != 0) return false;
			}
			return true;
		}

		/// <summary>
		/// Returns false whenever context.d() is 0, without looking at the graph; otherwise true
		/// only if context.a() has a provider under nhPx.ghP5, the key from which the hierarchical
		/// and k-means strategies read node points.
		/// </summary>
		internal static bool a(RqtS context) {
			if (context.d() == 0) return false;
			return context.a().ijb7(nhPx.ghP5) != null;
		}

		/// <summary>
		/// The component and PageRank variants share seed selection and the priority algorithm and
		/// differ in strategy 0 or 1 and the extra uqL2 and uqrP layers; only these two pass true
		/// to FqrY.
		/// </summary>
		internal static readonly UqJ3 ComponentPriority = new OqCS(new FqrY(new cqnA(new SeedSelectionAlgorithm(new PriorityBasedAlgorithm(), 0)), true));
		internal static readonly UqJ3 PageRankPriority = new OqCS(new FqrY(new uqrP(new cqnA(new SeedSelectionAlgorithm(new uqL2(new PriorityBasedAlgorithm()), 1))), true));
		internal static readonly UqJ3 LouvainModularity = new OqCS(new FqrY(new cqnA(new MqCZ(new uqL2(new LouvainModularityAlgorithm())))));
		internal static readonly UqJ3 LabelPropagation = new OqCS(new FqrY(new cqnA(new MqCZ(new uqL2(new LabelPropagationAlgorithm())))));
		internal static readonly UqJ3 EdgeBetweenness = new OqCS(new FqrY(new cqnA(new MqCZ(new uqL2(new EdgeBetweennessAlgorithm())))));
		internal static readonly UqJ3 HierarchicalClustering = new OqCS(new FqrY(new cqnA(new MqCZ(new HierarchicalClusteringAlgorithm()))));
		internal static readonly UqJ3 KMeansClustering = new OqCS(new FqrY(new cqnA(new MqCZ(new uqrP(new KMeansClusteringAlgorithm())))));

		private class LouvainModularityAlgorithm : UqJ3 {
			/// <summary>
			/// Applies only when context.i() is false and the graph carries no node points.
			/// </summary>
			public virtual bool Gjns(RqtS context) {
				return !context.i() && !jqtV.a(context);
			}

			/// <summary>
			/// QqJS writes its result straight into cNodeValueMapParam, using a temporary node map
			/// from IjbT and weights from nhPx.AhPX; the temporary map is handed back with Djb6.
			/// </summary>
			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					NqCc curCNodeValueMap = graph.IjbT();

					IDataProvider weightMap = graph.ijb7(nhPx.AhPX);

					new QqJS().a(graph, curCNodeValueMap, weightMap, cNodeValueMapParam);

					graph.Djb6(curCNodeValueMap);
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			public override string ToString() {
				return "LouvainModularityAlgorithm{}";
			}
		}

		private class EdgeBetweennessAlgorithm : UqJ3 {
			public virtual bool Gjns(RqtS context) {
				// Besides the Louvain conditions it requires context.a().vAmy() below 500, so 499
				// passes and 500 is rejected.
				if (!context.i() && !jqtV.a(context)) {
					return context.a().vAmy() < 500;
				}
				return false;
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					NqCc curCNodeValueMap = graph.IjbT();
					IDataProvider edgeValueMap = graph.ijb7(nhPx.VhPJ);
					// The third argument is true only when nhPx.VhPJ holds some nonzero edge
					// value; the returned count sizes the communities array below.
					int communityCount = Groups.oqtb(graph, curCNodeValueMap, !jqtV.a(graph, edgeValueMap), 0, graph.yAmf(), null);

					// setup the sets that represent the communities.
					BqXD nullSet = new BqXD((BqXD) null, true);
					BqXD[] communities = new BqXD[communityCount];
					for (int i = 0; i < communities.Length; i++) {
						communities[i] = new BqXD(nullSet, true);
					}

					for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
						rAp6 node = nodesIter.qjnJ;
						// A node's community index must lie within 0..communityCount-1, otherwise
						// the access throws and the method returns false. Each node gets its own
						// entry, flagged false, below its community's set.
						BqXD communitySet = communities[curCNodeValueMap.GetInt(node)];
						cNodeValueMapParam.Set(node, new BqXD(communitySet, false));
					}
					graph.Djb6(curCNodeValueMap);
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			public override string ToString() {
				return "EdgeBetweennessAlgorithm{}";
			}
		}

		private class LabelPropagationAlgorithm : UqJ3 {
			/// <summary>
			/// Requires context.i() false, no node points, and nhPx.VhPJ absent or all zero.
			/// </summary>
			public virtual bool Gjns(RqtS context) {
				Graph graph = context.a();
				IDataProvider edgeValueMap = graph.ijb7(nhPx.VhPJ);
				if (!context.i() && !jqtV.a(context)) {
					return jqtV.a(graph, edgeValueMap);
				}
				return false;
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					NqCc curCNodeValueMap = graph.IjbT();
					IDataProvider edgeWeightMap = graph.ijb7(nhPx.JhPW);
					IDataProvider edgeValueMap = graph.ijb7(nhPx.AhPX);

					// Groups.XqtN fills curCNodeValueMap with a group index per node, reading
					// nhPx.JhPW and nhPx.AhPX, and returns the number of groups.
					int communityCount = Groups.XqtN(graph, curCNodeValueMap, null, edgeWeightMap, edgeValueMap, null);

					Cqsf[] communities = CollectCommunities(graph, curCNodeValueMap, communityCount);

					// The map can be released here because CollectCommunities has already copied
					// the nodes into per-community sets.
					graph.Djb6(curCNodeValueMap);

					// every community becomes its own group below a common root.
					BqXD nullSet = new BqXD((BqXD) null, true);
					for (int i = 0; i < communities.Length; i++) {
						Cqsf community = communities[i];
						BqXD communitySet = new BqXD(nullSet, true);
						for (gqJh nodesIter = community.iqsw(); nodesIter.vj5N(); nodesIter.fj57()) {
							cNodeValueMapParam.Set(nodesIter.qjnJ, new BqXD(communitySet, false));
						}
					}
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			public override string ToString() {
				return "LabelPropagationAlgorithm{}";
			}

			/// <summary>
			/// Compacts raw group indices into slots 0, 1, 2 in order of first appearance while
			/// walking the nodes; e.g. indices 7, 3, 7 put the first and third node in slot 0 and
			/// the second in slot 1. Nodes whose index, read through gqw7.b, is -1 are skipped and
			/// join no community.
			/// </summary>
			private Cqsf[] CollectCommunities(Graph graph, IDataProvider communityIndexMap, int communityCount) {
				Cqsf[] communities = new Cqsf[communityCount];
				int count = 0;

				// mapping used to associate every node 'group index' with a community
				Bqwq indexToCommunityIndex = new Bqwq();

				for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
					rAp6 node = nodesIter.qjnJ;
					int? index = communityIndexMap.GetInt(node);
					if (gqw7.b(index) == -1) continue;

					if (indexToCommunityIndex[index] == null) {
						indexToCommunityIndex[index] = count;
						communities[count] = new Cqsf();
						count++;
					}

					// fill a community 'bucket' with its nodes
					communities[gqw7.b((int?) indexToCommunityIndex[index])].Add(node);
				}
				return communities;
			}
		}

		private class SeedSelectionAlgorithm : UqJ3 {

			/// <summary>
			/// The wrapped algorithm that receives the priority nodes through the graph.
			/// </summary>
			private readonly UqJ3 cAlgorithm;

			/// <summary>
			/// 0 takes seeds from the component indices of AhRC.VhGH, 1 from ranks computed by
			/// hhlQ.PageRank; the constructor rejects any other value.
			/// </summary>
			private sbyte cStrategy;

			internal SeedSelectionAlgorithm(UqJ3 algorithm, sbyte strategy) {
				if (strategy != 1 && strategy != 0) throw new ArgumentException();
				this.cAlgorithm = algorithm;
				this.cStrategy = strategy;
			}

			public virtual bool Gjns(RqtS context) {
				// Strategy 0 applies only when context.e() is true; both strategies then defer to
				// the wrapped algorithm's own test.
				if (cStrategy == 0 && !context.e()) return false;
				return cAlgorithm.Gjns(context);
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					IDataProvider priorityMap;
					// Target nodes given under nhPx.hhPg take precedence over either strategy, but
					// only when context.i() is true.
					if (context.i() && graph.ijb7(nhPx.hhPg) != null) {
						// use the already given target nodes as priority nodes
						priorityMap = graph.ijb7(nhPx.hhPg);
					}
					else if (cStrategy == 1) {
						NqCc pageRankMap = graph.IjbT();
						IDataProvider edgeCostMap = graph.ijb7(nhPx.VhPJ);
						IDataProvider edgeValueMap = graph.ijb7(nhPx.AhPX);
						IDataProvider edgeWeightMap = graph.ijb7(nhPx.JhPW);
						hhlQ.PageRank(graph, pageRankMap, null, edgeWeightMap, edgeValueMap, edgeCostMap, 0.85, 0.001);
						rAp6[] nodes = graph.DAmL();

						// sort the nodes in descending order of their page rank. a node with a higher rank is considered
						// more important and therefore more likely to be a good representative of its cluster.
						Mqfm.a(nodes, new RankComparer(pageRankMap));
						graph.Djb6(pageRankMap);

						// the five highest ranked nodes are the priority nodes
						NqCc seedMap = uhOT.chOk();
						// Bounded by nodes.Length as well, so a graph with three nodes marks all
						// three; nodes past the first five stay unset.
						for (int i = 0; i < 5 && i < nodes.Length; i++) {
							seedMap.SetBool(nodes[i], true);
						}
						priorityMap = seedMap;
					}
					else {
						NqCc conComponentMap = graph.IjbT();
						int componentCount = AhRC.VhGH(graph, conComponentMap);
						// Whole components are taken as seeds, so the set can hold more than five
						// nodes.
						priorityMap = new NodeSetPredicate(new oqwb(CollectSeedNodes(graph, conComponentMap, componentCount)));
						graph.Djb6(conComponentMap);
					}

					// The same map goes under two keys so both the uqL2 layer and
					// PriorityBasedAlgorithm find it; both keys are removed right after the inner
					// run, whatever it returned.
					graph.ujeh(uqL2.IqLb, priorityMap);
					graph.ujeh(PriorityBasedAlgorithm.PriorityNodesDpKey, priorityMap);
					bool success = cAlgorithm.Bjna(graph, cNodeValueMapParam, context);
					graph.Ijbk(PriorityBasedAlgorithm.PriorityNodesDpKey);
					graph.Ijbk(uqL2.IqLb);
					if (!success) {
						return false;
					}
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			// collects the nodes of whole components until at least five nodes are gathered
			private static Cqsf CollectSeedNodes(Graph graph, IDataProvider componentIndexMap, int componentCount) {
				// Slots are indexed directly by component index, so indices must lie within
				// 0..componentCount.
				Cqsf[] components = new Cqsf[componentCount + 1];
				for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
					rAp6 node = nodesIter.qjnJ;
					int index = componentIndexMap.GetInt(node);
					if (components[index] == null) {
						components[index] = new Cqsf();
					}
					components[index].Add(node);
				}

				Cqsf seeds = new Cqsf();
				// Walks slots from componentCount down to 1, adding whole components until the
				// count reaches five; e.g. slots holding 2 and then 4 nodes give 2, then 6, and
				// the loop stops. Empty slots are skipped.
				for (int i = componentCount; i > 0 && seeds.Count < 5; i--) {
					if (components[i] != null) {
						seeds.sqOo(components[i]);
					}
				}
				return seeds;
			}

			public override string ToString() {
				return "PriorityBasedAlgorithm{}";
			}

			/// <summary>
			/// Orders nodes by the values in pageRankMap; negating aA0I.uA6H reverses the order it
			/// gives, which the descending sort relies on.
			/// </summary>
			private sealed class RankComparer : IComparer<object> {
				private readonly NqCc pageRankMap;

				public RankComparer(NqCc pageRankMap) {
					this.pageRankMap = pageRankMap;
				}

				public int Compare(object o1, object o2) {
					double r1 = pageRankMap.GetDouble(o1);
					double r2 = pageRankMap.GetDouble(o2);
					return -aA0I.uA6H(r1, r2);
				}
			}

			/// <summary>
			/// Exposes the seed set as a boolean provider whose GetBool is true for members, so it
			/// stands in for the per-node flags built in the PageRank branch.
			/// </summary>
			private sealed class NodeSetPredicate : DataProviderBase {
				private readonly oqwb nodes;

				public NodeSetPredicate(oqwb nodes) {
					this.nodes = nodes;
				}

				public override bool GetBool(object obj) {
					return nodes.Contains(obj);
				}
			}
		}

		private class PriorityBasedAlgorithm : UqJ3 {
			/// The key of the priority node map.
			internal static readonly object PriorityNodesDpKey = "PriorityBasedAlgorithm.PRIORITY_NODES_DPKEY";

			public virtual bool Gjns(RqtS context) {
				// Applies whenever the graph has no node points, whatever context.i() is.
				return !jqtV.a(context);
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					// Expects the priority map that SeedSelectionAlgorithm registered under
					// PriorityNodesDpKey.
					IDataProvider priorityMap = graph.ijb7(PriorityNodesDpKey);
					// yqX5 gets the priority map and the caller's output map through graph keys
					// rather than arguments, so both must be set before a(graph) runs; they are
					// removed after it.
					graph.ujeh(yqX5.AqXW, priorityMap);
					graph.ujeh(yqX5.RqXo, cNodeValueMapParam);
					yqX5 algorithm = new yqX5();
					algorithm.a(false);
					algorithm.a(context.Vjew());
					algorithm.b(context.f());
					algorithm.a(graph);
					graph.Ijbk(yqX5.AqXW);
					graph.Ijbk(yqX5.RqXo);
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			public override string ToString() {
				return "PriorityBasedAlgorithm{}";
			}
		}

		private class HierarchicalClusteringAlgorithm : UqJ3 {
			/// <summary>
			/// Applies only when context.b() is true, graph.yAmf() is at most 200 and node points
			/// exist; e.g. 200 passes and 201 does not. With context.i() set it also requires that
			/// no target nodes are given under nhPx.hhPg.
			/// </summary>
			public virtual bool Gjns(RqtS context) {
				Graph graph = context.a();
				if (!context.b() || graph.yAmf() > 200) return false;
				if (!jqtV.a(context)) return false;

				IDataProvider target = graph.ijb7(nhPx.hhPg);
				if (!context.i()) {
					return true;
				}
				return target == null;
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					// With one node, aApH gets a single entry with no parent and no hierarchy is
					// built.
					if (graph.yAmf() == 1) {
						// not allowed to cluster one node.
						BqXD nodeMapPointer = new BqXD((BqXD) null, false);
						cNodeValueMapParam.Set(graph.aApH, nodeMapPointer);
						return true;
					}

					IDataProvider pointMap = graph.ijb7(nhPx.ghP5);
					// Builds a cluster tree with complete linkage over point distances;
					// hierarchy.kYUL is its root.
					Groups.ehGv hierarchy = Groups.fqtc(graph, new PointDistance(pointMap), LhRP.Complete);

					// the map from hierarchy nodes to their groups.
					NqCc curCNodeValueMap = uhOT.chOk();
					rAp6 hierarchyRoot = hierarchy.kYUL;

					BqXD rootNodeMapPointer = new BqXD((BqXD) null, true);
					curCNodeValueMap.Set(hierarchyRoot, rootNodeMapPointer);

					// curNodes holds hierarchy nodes whose entries exist but whose children are
					// not yet processed; it starts with the root and the loop ends when it is
					// empty.
					Cqsf curNodes = new Cqsf(hierarchyRoot);

					while (!curNodes.kqOp()) {
						rAp6 node = curNodes.GqsS();
						BqXD nodePointer = (BqXD) curCNodeValueMap.Get(node);
						for (gqJh childrenIter = hierarchy.aYUs(node).iqsw(); childrenIter.vj5N(); childrenIter.fj57()) {
							rAp6 child = childrenIter.qjnJ;
							rAp6 graphNode = hierarchy.bjaq(child);
							// Each child's entry hangs below its parent's; the flag is true for
							// inner hierarchy nodes and false for leaves that stand for a graph
							// node, so the nested entries mirror the tree.
							BqXD childPointer = new BqXD(nodePointer, graphNode == null);
							curCNodeValueMap.Set(child, childPointer);
							curNodes.Add(child);

							// a leaf of the hierarchy stands for a node of the graph
							if (graphNode != null) {
								cNodeValueMapParam.Set(graphNode, childPointer);
							}
						}
					}
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			public override string ToString() {
				return "HierarchicalClusteringAlgorithm{}";
			}

			/// <summary>
			/// Falls back to fhpl.qhp1 when the provider is missing or holds no point for the node,
			/// so every pair still gets a distance.
			/// </summary>
			private static fhpl GetPoint(rAp6 node, IDataProvider dataProvider) {
				if (dataProvider != null) {
					fhpl point = (fhpl) dataProvider.Get(node);
					if (point != null)
						return point;
				}
				return fhpl.qhp1;
			}

			/// Computes the distance of two nodes from the points that
			/// the specified data provider holds for them.
			private sealed class PointDistance : Groups.Nqto {
				private readonly IDataProvider dataProvider;

				public PointDistance(IDataProvider dataProvider) {
					this.dataProvider = dataProvider;
				}

				public double kjef(rAp6 node1, rAp6 node2) {
					return fhpl.Distance(jqtV.HierarchicalClusteringAlgorithm.GetPoint(node1, dataProvider), jqtV.HierarchicalClusteringAlgorithm.GetPoint(node2, dataProvider));
				}
			}
		}

		private class KMeansClusteringAlgorithm : UqJ3 {
			/// <summary>
			/// Unlike the other strategies here, it applies only when node points exist.
			/// </summary>
			public virtual bool Gjns(RqtS context) {
				return jqtV.a(context);
			}

			public virtual bool Bjna(Graph graph, NqCc cNodeValueMapParam, RqtS context) {
				try {
					if (graph.yAmf() == 0) {
						// do not bother
						return true;
					}

					if (graph.yAmf() == 1) {
						// nothing to cluster
						BqXD nodeMap = new BqXD((BqXD) null, false);
						cNodeValueMapParam.Set(graph.aApH, nodeMap);
						return true;
					}

					NqCc curCNodeValueMap = graph.IjbT();

					// the number of clusters that is requested
					int groupCount = Math.Min(context.Vjew(), 10);

					IDataProvider pointMap = graph.ijb7(nhPx.ghP5);
					// Writes a cluster index per node into curCNodeValueMap and returns the
					// cluster count, which sizes the arrays below.
					int clusterCount = Groups.rqtg(graph, curCNodeValueMap, pointMap, ihRq.Euclidean, groupCount, 100, null);

					BqXD nullSetPointer = new BqXD((BqXD) null, true);

					// the nodes that are given as targets
					IDataProvider targetGroup = graph.ijb7(nhPx.hhPg);

					// The target path runs only with context.i() set and a target provider given;
					// if no node is flagged, control falls through to the plain grouping below.
					if (context.i() && targetGroup != null) {
						Cqsf targetNodes = new Cqsf();
						Cqsf otherNodes = new Cqsf();
						for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
							rAp6 node = nodesIter.qjnJ;
							if (targetGroup.GetBool(node)) {
								targetNodes.Add(node);
							}
							else {
								otherNodes.Add(node);
							}
						}

						if (!targetNodes.kqOp()) {
							// every target node gets its own group
							for (gqJh iter = targetNodes.iqsw(); iter.vj5N(); iter.fj57()) {
								cNodeValueMapParam.Set(iter.qjnJ, new BqXD(nullSetPointer, false));
							}

							// If every node is a target, each already has its entry and nothing
							// remains to assign.
							if (otherNodes.kqOp()) {
								graph.Djb6(curCNodeValueMap);
								return true;
							}

							// assign every other node to its nearest target node
							NqCc representativeMap = graph.IjbT();
							for (gqJh iter = otherNodes.iqsw(); iter.vj5N(); iter.fj57()) {
								rAp6 node = iter.qjnJ;
								rAp6 clusterRepresentative = GetClusterRepresentative(node, targetNodes, pointMap);
								Cqsf assignedNodes = (Cqsf) representativeMap.Get(clusterRepresentative);
								if (assignedNodes == null) {
									assignedNodes = new Cqsf();
									representativeMap.Set(clusterRepresentative, assignedNodes);
								}
								assignedNodes.Add(node);
							}

							for (gqJh iter = targetNodes.iqsw(); iter.vj5N(); iter.fj57()) {
								rAp6 target = iter.qjnJ;
								Cqsf assignedNodes = (Cqsf) representativeMap.Get(target);
								// Targets nearest to no other node keep only their own entry.
								if (assignedNodes == null) continue;

								BqXD targetPointer = (BqXD) cNodeValueMapParam.Get(target);
								// context.Vjew() is the limit: with 5, six assigned nodes are
								// split by cluster, while five go directly below the target's
								// entry.
								if (assignedNodes.Count > context.Vjew()) {
									// too many nodes for one group, split them by their k-means clusters
									Cqsf[] clusters = SplitByCluster(assignedNodes, curCNodeValueMap, clusterCount);
									for (int i = 0; i < clusters.Length; i++) {
										// Each non-empty cluster gets a new set below the target's
										// entry, and its nodes get entries below that set.
										BqXD clusterPointer = new BqXD(targetPointer, true);
										for (gqJh clusterIter = clusters[i].iqsw(); clusterIter.vj5N(); clusterIter.fj57()) {
											cNodeValueMapParam.Set(clusterIter.qjnJ, new BqXD(clusterPointer, false));
										}
									}
								}
								else {
									for (gqJh assignedIter = assignedNodes.iqsw(); assignedIter.vj5N(); assignedIter.fj57()) {
										cNodeValueMapParam.Set(assignedIter.qjnJ, new BqXD(targetPointer, false));
									}
								}
							}

							graph.Djb6(representativeMap);
							graph.Djb6(curCNodeValueMap);
							return true;
						}
					}

					// add a new set for every cluster
					BqXD[] clusterPointers = new BqXD[clusterCount];
					for (int i = 0; i < clusterCount; i++) {
						clusterPointers[i] = new BqXD(nullSetPointer, true);
					}

					for (gqJh nodesIter = graph.Vjbm(); nodesIter.vj5N(); nodesIter.fj57()) {
						rAp6 node = nodesIter.qjnJ;
						// Each node gets an entry below its cluster's set; cluster indices must
						// lie within 0..clusterCount-1.
						BqXD clusterPointer = clusterPointers[curCNodeValueMap.GetInt(node)];
						cNodeValueMapParam.Set(node, new BqXD(clusterPointer, false));
					}

					graph.Djb6(curCNodeValueMap);
				}
				catch (Exception) {
					return false;
				}
				return true;
			}

			// groups the given nodes by their cluster index.
			private Cqsf[] SplitByCluster(Cqsf nodes, IDataProvider clusterIndexMap, int clusterCount) {
				// Only buckets that receive a node are kept, in order of first appearance; e.g.
				// cluster indices 2, 0, 2 give the bucket for 2 and then for 0.
				Cqsf[] clusters = new Cqsf[clusterCount];
				qqOh clusterList = new qqOh();
				for (gqJh nodesIter = nodes.iqsw(); nodesIter.vj5N(); nodesIter.fj57()) {
					rAp6 node = nodesIter.qjnJ;
					int index = clusterIndexMap.GetInt(node);
					if (clusters[index] == null) {
						clusters[index] = new Cqsf();
						clusterList.Add(clusters[index]);
					}
					clusters[index].Add(node);
				}
				return (Cqsf[]) clusterList.fqOd(new Cqsf[clusterList.Count]);
			}

			// finds the node of the given set that is nearest to the given node.
			private rAp6 GetClusterRepresentative(rAp6 node, Cqsf clusterNodes, IDataProvider pointMap) {
				fhpl point = (fhpl) pointMap.Get(node);

				rAp6 target = null;
				double minDistance = double.MaxValue;
				for (gqJh iter = clusterNodes.iqsw(); iter.vj5N(); iter.fj57()) {
					rAp6 candidate = iter.qjnJ;
					fhpl point2 = (fhpl) pointMap.Get(candidate);

					double dist = fhpl.Distance(point, point2);
					// The strict comparison keeps the first candidate on ties; an empty set leaves
					// target null.
					if (dist < minDistance) {
						target = candidate;
						minDistance = dist;
					}
				}
				return target;
			}

			public override string ToString() {
				return "KMeansClusteringAlgorithm{}";
			}
		}
	}
}
