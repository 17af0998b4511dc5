/*
 * Clusters a graph by greedy modularity optimisation. Each node in turn leaves its community and
 * joins the neighbouring community with the largest positive gain. Then every non-empty community
 * becomes one node of a new aggregated graph, and the process repeats. Run first folds each group
 * of parallel edges into one weighted edge and hides the extra edges. It then lets Solver work on
 * the result and restores the hidden edges afterwards. Solver stores edge weights, community lists
 * and node-to-community arrays per level, which AssignClusterIds and BuildHierarchy later read to
 * map original nodes to cluster ids and nested groups.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class LouvainModularity
	{
		internal class Community
		{
			/// <summary>
			/// Nodes of the graph at the current level, which may be aggregated nodes.
			/// </summary>
			internal Cqsf nodes;

			/// <summary>
			/// Weight of edges lying inside the community; ComputeCommunityWeights adds half of
			/// each such edge's weight, and InsertNode and RemoveNode adjust it as nodes move.
			/// </summary>
			internal double internalWeight;

			/// <summary>
			/// Sum of the degrees of member nodes, used as the community's total in the gain and
			/// modularity formulas.
			/// </summary>
			internal double degreeSum;

			/// <summary>
			/// Nodes of the level-0 graph covered by this community; at higher levels it is the
			/// union of the merged members' originalNodes.
			/// </summary>
			internal Cqsf originalNodes;

			/// <summary>
			/// Scratch total of edge weight from the node being moved into this community;
			/// NeighborCommunities resets and fills it, and Run reads it right after.
			/// </summary>
			internal double linkWeight;

			/// <summary>
			/// Marks that NeighborCommunities has already listed this community during the current
			/// scan, so it appears only once.
			/// </summary>
			internal bool visited;

			internal Community()
			{
				nodes = new Cqsf();
				originalNodes = new Cqsf();
				internalWeight = 0.0;
				linkWeight = 0.0;
			}

			public virtual void AddNode(rAp6 node)
			{
				nodes.Add(node);
			}

			public virtual void RemoveNode(rAp6 node)
			{
				nodes.Remove(node);
			}
		}

		private class Solver
		{
			private Graph graph;

			/// <summary>
			/// Indexed by mApJ() of nodes in the current-level graph; RemoveNode leaves a slot null
			/// until the following InsertNode.
			/// </summary>
			private Community[] communityOfNode;

			/// <summary>
			/// Indexed by nAyb() of edges in the current-level graph, and snapshotted per level in
			/// edgeWeightsByLevel.
			/// </summary>
			private double[] edgeWeights;

			private double[] nodeDegrees;

			private double[] selfLoopWeights;

			/// <summary>
			/// Sum of all edge weights, with edges for which gAy7 holds counted at half weight;
			/// ReadEdgeWeights recomputes it at each level.
			/// </summary>
			private double totalEdgeWeight;

			internal Lqf3 communities;

			private int level;

			private Bqwq edgeWeightsByLevel;

			private Bqwq communitiesByLevel;

			private Bqwq nodeCommunitiesByLevel;

			/// <summary>
			/// Maps each aggregated node to the list of previous-level Community objects it merges;
			/// CreateSingletonCommunities reads it to union their originalNodes.
			/// </summary>
			private Bqwq membersByNode;

			internal double modularity;

			private readonly LouvainModularity owner;

			internal Solver(LouvainModularity owner, Graph graph, IDataProvider weights)
			{
				this.owner = owner;
				this.graph = graph;
				communities = new Lqf3();
				edgeWeightsByLevel = new Bqwq();
				communitiesByLevel = new Bqwq();
				nodeCommunitiesByLevel = new Bqwq();
				level = 0;
				membersByNode = new Bqwq();
				modularity = 0.0;
				Initialize(weights);
			}

			/// <summary>
			/// Edge weights must be read first, because CreateSingletonCommunities calls
			/// ComputeNodeWeights, which reads edgeWeights, and ComputeCommunityWeights needs the
			/// communityOfNode array filled there.
			/// </summary>
			private void Initialize(IDataProvider weights)
			{
				ReadEdgeWeights(weights);
				CreateSingletonCommunities();
				ComputeCommunityWeights();
			}

			/// <summary>
			/// Degree is the sum of the node's out-edge weights plus its in-edge weights where gAy7
			/// is false, so a gAy7 edge counts once; half of its weight also goes to
			/// selfLoopWeight. Example: out-edges of 2 and 4 (the 4 a gAy7 edge) and an in-edge of
			/// 1 give degree 7 and self-loop weight 2.
			/// </summary>
			private void ComputeNodeWeights(rAp6 node)
			{
				double degree = 0.0;
				double selfLoopWeight = 0.0;
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					Edge edge = outEdges.SjnK;
					double weight = edgeWeights[edge.nAyb()];
					degree += weight;
					if (edge.gAy7())
					{
						selfLoopWeight += weight * 0.5;
					}
					outEdges.fj57();
				}
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					Edge edge = inEdges.SjnK;
					if (!edge.gAy7())
					{
						double weight = edgeWeights[edge.nAyb()];
						degree += weight;
					}
					inEdges.fj57();
				}
				nodeDegrees[node.mApJ()] = degree;
				selfLoopWeights[node.mApJ()] = selfLoopWeight;
			}

			/// <summary>
			/// Builds the next level. It makes one aggregated node per non-empty community and one
			/// aggregated edge per connected pair of communities, carrying the summed weight. It
			/// then restarts from singleton communities on the new graph.
			/// </summary>
			private void Aggregate()
			{
				level++;
				communitiesByLevel.set_Item(level, communities);
				Bqwq aggregateOfNode = new Bqwq();
				Graph aggregated = new Graph();
				double[] previousWeights = (double[])edgeWeightsByLevel.get_Item(level - 1);
				XqXT aggregatedWeights = aggregated.Cjb0();
				Community[] previousCommunities = (Community[])nodeCommunitiesByLevel.get_Item(level - 1);
				// The array is sized to the number of non-empty communities, with one slot per
				// aggregated node created below.
				int count = 0;
				IIterator countIterator = communities.ri();
				while (countIterator.HasNext())
				{
					if (((Community)countIterator.Next()).nodes.Count > 0)
					{
						count++;
					}
				}
				communityOfNode = new Community[count];
				IIterator communityIterator = communities.ri();
				while (communityIterator.HasNext())
				{
					Community community = (Community)communityIterator.Next();
					if (community.nodes.Count <= 0)
					{
						continue;
					}
					rAp6 aggregateNode = aggregated.tjbA();
					communityOfNode[aggregateNode.mApJ()] = community;
					Lqf3 members = new Lqf3();
					gqJh nodeCursor = community.nodes.iqsw();
					while (nodeCursor.vj5N())
					{
						rAp6 node = nodeCursor.qjnJ;
						// Records the level-(level-1) single-node community of each member, whose
						// originalNodes are merged into the new node's community.
						if (previousCommunities != null)
						{
							members.Add(previousCommunities[node.mApJ()]);
						}
						aggregateOfNode.set_Item(node, aggregateNode);
						nodeCursor.fj57();
					}
					membersByNode.set_Item(aggregateNode, members);
				}
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					rAp6 source = (rAp6)aggregateOfNode.get_Item(edge.Source);
					rAp6 target = (rAp6)aggregateOfNode.get_Item(edge.Target);
					// An existing aggregated edge in either direction is reused, so all edges
					// between two communities add into one weight.
					Edge aggregateEdge = FindEdge(source, target);
					if (aggregateEdge == null)
					{
						aggregateEdge = aggregated.fjbV(source, target);
					}
					double weight = previousWeights[edge.nAyb()];
					// An edge with both ends in one community, and for which gAy7 is false, counts
					// double. For example, an internal edge of weight 3 adds 6 to the aggregated
					// edge.
					if (source.Equals(target) && !edge.gAy7())
					{
						weight *= 2.0;
					}
					aggregatedWeights.SetDouble(aggregateEdge, aggregatedWeights.GetDouble(aggregateEdge) + weight);
					edges.fj57();
				}
				graph = aggregated;
				// The summed weights become the weight provider for the new level, and communities
				// are rebuilt as singletons on the aggregated graph.
				Initialize(aggregatedWeights);
			}

			private Edge FindEdge(rAp6 source, rAp6 target)
			{
				Edge edge = source.aApi(target);
				if (edge != null)
				{
					return edge;
				}
				return source.EApM(target);
			}

			/// <summary>
			/// Example: edges weighted 2 and 4, where gAy7 holds only for the 4, give
			/// totalEdgeWeight 2 + 2 = 4.
			/// </summary>
			private void ReadEdgeWeights(IDataProvider weights)
			{
				totalEdgeWeight = 0.0;
				edgeWeights = new double[graph.vAmy()];
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					double weight = weights.GetDouble(edge);
					edgeWeights[edge.nAyb()] = weight;
					if (edge.gAy7())
					{
						weight *= 0.5;
					}
					totalEdgeWeight += weight;
					edges.fj57();
				}
				edgeWeightsByLevel.set_Item(level, edgeWeights);
			}

			private void CreateSingletonCommunities()
			{
				communities.Clear();
				int nodeCount = graph.yAmf();
				nodeDegrees = new double[nodeCount];
				selfLoopWeights = new double[nodeCount];
				communityOfNode = new Community[nodeCount];
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					Community community = new Community();
					community.AddNode(node);
					communityOfNode[node.mApJ()] = community;
					communities.Add(community);
					// At level 0 a node covers just itself; above that, it covers all original
					// nodes of the communities recorded for it by Aggregate.
					if (level != 0)
					{
						IIterator members = ((Lqf3)membersByNode.get_Item(node)).ri();
						while (members.HasNext())
						{
							Community member = (Community)members.Next();
							community.originalNodes.WqOY(member.originalNodes);
						}
					}
					else
					{
						community.originalNodes.Add(node);
					}
					ComputeNodeWeights(node);
					nodes.fj57();
				}
				// The array is cloned so later moves that overwrite communityOfNode slots do not
				// change the stored snapshot; the Community objects themselves are shared.
				nodeCommunitiesByLevel.set_Item(level, communityOfNode.Clone());
				communitiesByLevel.set_Item(level, communities.Clone());
			}

			/// <summary>
			/// Sums internalWeight/m − (degreeSum/2m)² over the non-empty communities, where m is
			/// totalEdgeWeight. Example: internal 3, degreeSum 8 and m 10 give 0.3 − 0.16 = 0.14.
			/// With m at zero, the result stays 0.
			/// </summary>
			private void UpdateModularity()
			{
				double sum = 0.0;
				IIterator iterator = communities.ri();
				while (iterator.HasNext())
				{
					Community community = (Community)iterator.Next();
					if (totalEdgeWeight > 0.0 && community.nodes.Count > 0)
					{
						sum += community.internalWeight / totalEdgeWeight - Math.Pow(community.degreeSum / (2.0 * totalEdgeWeight), 2.0);
					}
				}
				modularity = sum;
			}

			/// <summary>
			/// A pass visits every node once, and passes repeat while a pass moves some node; after
			/// a pass in which improved is set, the graph is aggregated. The outer loop ends when
			/// an iteration's first pass moves nothing. Exceeding maximumDuration, or the abort
			/// handler firing, cuts a pass short.
			/// </summary>
			internal void Run()
			{
				owner.timer = new nqat();
				khli abortHandler = khli.shl7(graph);
				bool improved = true;
				while (improved)
				{
					improved = false;
					bool moved = true;
					while (moved)
					{
						moved = false;
						gqJh nodes = graph.Vjbm();
						while (nodes.vj5N())
						{
							rAp6 node = nodes.qjnJ;
							Community current = communityOfNode[node.mApJ()];
							// current.linkWeight is read only after NeighborCommunities fills it,
							// so RemoveNode subtracts the node's edge weight into its own
							// community. The reset leaves 0 when no neighbour lies in current.
							current.linkWeight = 0.0;
							Community[] neighbors = NeighborCommunities(node);
							RemoveNode(node, current, current.linkWeight);
							// Starting from 0 means only a strictly positive gain moves the node;
							// on ties the earlier candidate is kept.
							double bestGain = 0.0;
							Community best = current;
							for (int index = 0; index < neighbors.Length; index++)
							{
								Community candidate = neighbors[index];
								if (candidate == null)
								{
									// The array is sized by edge count rather than by distinct
									// communities, so unused trailing slots are null and end the
									// scan.
									break;
								}
								double linkWeight = candidate.linkWeight;
								double degree = nodeDegrees[node.mApJ()];
								double gain;
								if (candidate != current)
								{
									// Example: linkWeight 2, candidate degreeSum 6, node degree 3
									// and totalEdgeWeight 10 give 2 − 18/20 = 1.1.
									gain = linkWeight - candidate.degreeSum * degree / (totalEdgeWeight * 2.0);
								}
								else
								{
									// With the same numbers, the node's own community gives 2 −
									// 3·3/20 = 1.55.
									gain = linkWeight - degree * (candidate.degreeSum - degree) / (totalEdgeWeight * 2.0);
								}
								if (gain > bestGain)
								{
									bestGain = gain;
									best = candidate;
								}
							}
							double insertWeight = best.linkWeight;
							// The node is always reinserted, into its old community when no gain
							// beat 0, so communityOfNode has no null slot when the pass moves on.
							InsertNode(node, best, insertWeight);
							if (best != current)
							{
								moved = true;
							}
							// The node is already reinserted before this check, so breaking here
							// leaves the communities consistent.
							if (owner.timer.e() > owner.maximumDuration || abortHandler.nYq9())
							{
								break;
							}
							nodes.fj57();
						}
						improved = moved | improved;
						if (owner.timer.e() > owner.maximumDuration || abortHandler.nYq9())
						{
							break;
						}
						if (improved)
						{
							Aggregate();
						}
					}
				}
				UpdateModularity();
			}

			/// <summary>
			/// Makes two passes over the node's QApv edges, skipping gAy7 edges. The first resets
			/// each neighbour community and counts the edges; the second adds each edge weight to
			/// its community's linkWeight and lists each community once. Example: edges of 1 and 2
			/// into community A and 4 into B give [A (3), B (4), null].
			/// </summary>
			private Community[] NeighborCommunities(rAp6 node)
			{
				int count = 0;
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					if (!edge.gAy7())
					{
						Community neighbor = communityOfNode[edge.jAye(node).mApJ()];
						neighbor.linkWeight = 0.0;
						neighbor.visited = false;
						count++;
					}
					edges.fj57();
				}
				int index = 0;
				Community[] result = new Community[count];
				fqJR weightEdges = node.QApv();
				while (weightEdges.vj5N())
				{
					Edge edge = weightEdges.SjnK;
					if (!edge.gAy7())
					{
						Community neighbor = communityOfNode[edge.jAye(node).mApJ()];
						neighbor.linkWeight += edgeWeights[edge.nAyb()];
						if (!neighbor.visited)
						{
							result[index++] = neighbor;
							neighbor.visited = true;
						}
					}
					weightEdges.fj57();
				}
				return result;
			}

			/// <summary>
			/// Example: a community with degreeSum 5 and internal 1, receiving a node of degree 3
			/// with linkWeight 2 and self-loop weight 0.5, ends with degreeSum 8 and internal 3.5.
			/// </summary>
			private void InsertNode(rAp6 node, Community community, double linkWeight)
			{
				communityOfNode[node.mApJ()] = community;
				community.degreeSum = community.degreeSum + nodeDegrees[node.mApJ()];
				community.internalWeight = community.internalWeight + linkWeight + selfLoopWeights[node.mApJ()];
				community.AddNode(node);
			}

			/// <summary>
			/// This is the exact inverse of InsertNode for the same linkWeight, so removing and
			/// reinserting into the same community restores its totals.
			/// </summary>
			private void RemoveNode(rAp6 node, Community community, double linkWeight)
			{
				community.degreeSum = community.degreeSum - nodeDegrees[node.mApJ()];
				community.internalWeight = community.internalWeight - linkWeight - selfLoopWeights[node.mApJ()];
				communityOfNode[node.mApJ()] = null;
				community.RemoveNode(node);
			}

			/// <summary>
			/// Expects the singleton communities just created. An edge between two communities adds
			/// its weight to both degree sums, while an edge inside one community adds half its
			/// weight to internalWeight.
			/// </summary>
			private void ComputeCommunityWeights()
			{
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					double weight = edgeWeights[edge.nAyb()];
					Community sourceCommunity = communityOfNode[edge.Source.mApJ()];
					Community targetCommunity = communityOfNode[edge.Target.mApJ()];
					if (sourceCommunity != targetCommunity)
					{
						targetCommunity.degreeSum += weight;
					}
					else
					{
						sourceCommunity.internalWeight += weight / 2.0;
					}
					sourceCommunity.degreeSum += weight;
					edges.fj57();
				}
			}

			/// <summary>
			/// Reads the community list stored for level − 1 and gives all originalNodes of each
			/// community one shared id, numbered from 0 in list order. If that lookup yields null,
			/// each node of the current graph gets its own id. It returns the number of ids used.
			/// </summary>
			internal int AssignClusterIds(NqCc clusterIds)
			{
				Lqf3 levelCommunities = (Lqf3)communitiesByLevel.get_Item(level - 1);
				int clusterId = 0;
				if (levelCommunities != null)
				{
					IIterator iterator = levelCommunities.ri();
					while (iterator.HasNext())
					{
						gqJh members = ((Community)iterator.Next()).originalNodes.iqsw();
						while (members.vj5N())
						{
							clusterIds.SetInt(members.qjnJ, clusterId);
							members.fj57();
						}
						clusterId++;
					}
				}
				else
				{
					gqJh nodes = graph.Vjbm();
					while (nodes.vj5N())
					{
						rAp6 node = nodes.qjnJ;
						clusterIds.SetInt(node, clusterId);
						clusterId++;
						nodes.fj57();
					}
				}
				return clusterId;
			}

			/// <summary>
			/// Gives every original node a leaf, then creates one group per community at each level
			/// from 1 up to level − 1. Each node's current group is attached under the new group,
			/// and the node then points to that group.
			/// </summary>
			internal void BuildHierarchy(Graph originalGraph, IDataAcceptor aggregationInfo)
			{
				NqCc groupOfNode = originalGraph.IjbT();
				gqJh nodes = originalGraph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					BqXD leaf = new BqXD((BqXD)null);
					aggregationInfo.Set(node, leaf);
					groupOfNode.Set(node, leaf);
					nodes.fj57();
				}
				int largestGroup = 0;
				for (int levelIndex = 1; levelIndex < level; levelIndex++)
				{
					Lqf3 levelCommunities = (Lqf3)communitiesByLevel.get_Item(levelIndex);
					if (levelCommunities == null)
					{
						continue;
					}
					IIterator iterator = levelCommunities.ri();
					while (iterator.HasNext())
					{
						Community community = (Community)iterator.Next();
						largestGroup = Math.Max(largestGroup, community.originalNodes.Count);
						BqXD group = new BqXD((BqXD)null, true);
						gqJh members = community.originalNodes.iqsw();
						while (members.vj5N())
						{
							rAp6 member = members.qjnJ;
							BqXD previous = (BqXD)groupOfNode.Get(member);
							// Members of one community share their previous group object, so only
							// the first member links it; later members find gjnb already set.
							if (previous.gjnb == null)
							{
								previous.bjnM(group);
							}
							groupOfNode.Set(member, group);
							members.fj57();
						}
					}
				}
				// A root is added only when no group spans all nodes. For example, 5 nodes whose
				// largest group has 3 get a root above every top-level group.
				if (largestGroup < originalGraph.yAmf())
				{
					BqXD root = new BqXD((BqXD)null, true);
					gqJh allNodes = originalGraph.Vjbm();
					while (allNodes.vj5N())
					{
						rAp6 node = allNodes.qjnJ;
						BqXD group = (BqXD)groupOfNode.Get(node);
						if (group.gjnb == null)
						{
							group.bjnM(root);
						}
						allNodes.fj57();
					}
				}
				originalGraph.Djb6(groupOfNode);
			}
		}

		internal static readonly object AggregationInfoDpKey = "LouvainModularity.AGGREGATION_INFO_DPKEY";

		/// <summary>
		/// Compared against owner.timer.e() in Solver.Run; the default is int.MaxValue.
		/// </summary>
		private long maximumDuration;

		private nqat timer;

		public LouvainModularity()
		{
			maximumDuration = int.MaxValue;
		}

		public virtual long MaximumDuration
		{
			get
			{
				return maximumDuration;
			}
			set
			{
				// Zero is accepted; a negative value is rejected.
				if (value < 0)
				{
					throw new ArgumentException("Negative maximum duration: " + value);
				}
				maximumDuration = value;
			}
		}

		/// <summary>
		/// Runs the whole clustering only to return the final modularity, which stays 0 for a graph
		/// with no edges.
		/// </summary>
		internal virtual double ComputeModularity(Graph graph, NqCc clusterIds, IDataProvider weights)
		{
			return Run(graph, weights, clusterIds).modularity;
		}

		public virtual int Cluster(Graph graph, NqCc clusterIds, IDataProvider weights, IDataAcceptor aggregationInfo)
		{
			Solver solver = Run(graph, weights, clusterIds);
			if (aggregationInfo != null)
			{
				solver.BuildHierarchy(graph, aggregationInfo);
			}
			// Run has already set every node's id to −1 when the graph has edges; AssignClusterIds
			// then overwrites the ids of the nodes it covers.
			return solver.AssignClusterIds(clusterIds);
		}

		/// <summary>
		/// Each id must lie in [0, clusterCount). An id that no node uses leaves its entry null;
		/// for example, ids {0, 2} with count 3 leave groups[1] null.
		/// </summary>
		internal static Cqsf[] GroupByCluster(Graph graph, IDataProvider clusterIds, int clusterCount)
		{
			Cqsf[] groups = new Cqsf[clusterCount];
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				int clusterId = clusterIds.GetInt(node);
				if (groups[clusterId] == null)
				{
					groups[clusterId] = new Cqsf();
				}
				groups[clusterId].Add(node);
				nodes.fj57();
			}
			return groups;
		}

		private Solver Run(Graph graph, IDataProvider weights, NqCc clusterIds)
		{
			chOO hider = new chOO(graph);
			hider.UY6e();
			Solver solver;
			// With no edges the solver is not run, and the communities are seeded directly.
			if (graph.vAmy() == 0)
			{
				solver = new Solver(this, graph, weights);
				AddSingletonCommunities(graph, solver);
				hider.xY6i();
			}
			else
			{
				XqXT weightSums = graph.Cjb0();
				XqXT parallelEdges = Xhje.a(graph, true);
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					if (parallelEdges != null && parallelEdges.Get(edge) != null)
					{
						// The representative edge starts at weight 1 when there is no provider or
						// its weight is 0. Each parallel edge then adds its own weight only if the
						// representative's weight is non-zero, and 1 otherwise. Example: a
						// representative of 2 with parallel edges of 3 and 0 sums to 5; a
						// representative of 0 with two parallel edges sums to 3.
						double weight = ((weights == null || weights.GetDouble(edge) == 0.0) ? 1.0 : weights.GetDouble(edge));
						weightSums.SetDouble(edge, weight);
						fqJR parallel = ((Phhn)parallelEdges.Get(edge)).thhs();
						while (parallel.vj5N())
						{
							Edge parallelEdge = parallel.SjnK;
							if (weights != null && weights.GetDouble(edge) != 0.0)
							{
								double parallelWeight = weights.GetDouble(parallelEdge);
								weightSums.SetDouble(edge, weightSums.GetDouble(edge) + parallelWeight);
							}
							else
							{
								weightSums.SetDouble(edge, weightSums.GetDouble(edge) + 1.0);
							}
							// Parallel edges are handed to the hider, so Solver sees one edge per
							// group carrying the sum.
							hider.xjbP(parallelEdge);
							parallel.fj57();
						}
					}
					else
					{
						// Unlike grouped edges, a single edge keeps a zero weight as given.
						weightSums.SetDouble(edge, (weights != null) ? weights.GetDouble(edge) : 1.0);
					}
					edges.fj57();
				}
				solver = new Solver(this, graph, weightSums);
				solver.Run();
				// Edges hidden during preparation are handed back once the solver has finished,
				// before the ids are reset.
				hider.xY6i();
				if (clusterIds != null)
				{
					gqJh nodes = graph.Vjbm();
					while (nodes.vj5N())
					{
						clusterIds.SetInt(nodes.qjnJ, -1);
						nodes.fj57();
					}
				}
				graph.Fjbv(weightSums);
			}
			return solver;
		}

		private static void AddSingletonCommunities(Graph graph, Solver solver)
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				Community community = new Community();
				community.AddNode(node);
				solver.communities.Add(community);
				nodes.fj57();
			}
		}
	}
}
