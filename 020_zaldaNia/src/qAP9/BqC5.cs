/*
 * Computes PageRank-style ranks for every node of a graph, writes them into result and returns
 * their sum. The graph is first reshaped: parallel edges are merged and self-loops hidden through
 * a chOO hider, and reverse edges are added when directedness data is present. Per-edge transition
 * probabilities and per-node teleport weights are then computed once. Power iteration alternates
 * two rank arrays until it converges, the timer expires or maxIterations is reached. Finally the
 * added edges are removed and the hider is called before returning.
 */
using System;
using System.Runtime.CompilerServices;
namespace qAP9
{
	internal class BqC5
	{
		/// <summary>
		/// The four keys name optional data providers that a(graph, result) looks up on the graph:
		/// initial ranks and node weights per node, edge weights and directedness per edge; any of
		/// them may be absent.
		/// </summary>
		public static readonly ThhK<double> uqCo = new ThhK<double>(typeof(BqC5), "PageRank", "InitialPageRankDpKey");

		public static readonly ThhK<double> QqCW = new ThhK<double>(typeof(BqC5), "PageRank", "NodeWeightDpKey");

		public static readonly phhg<double> WqCX = new phhg<double>(typeof(BqC5), "PageRank", "EdgeWeightDpKey");

		public static readonly phhg<double> xqCJ = new phhg<double>(typeof(BqC5), "PageRank", "EdgeDirectednessDpKey");

		/// <summary>
		/// Share of a node's rank passed along its out-edges each round; the rest, (1 -
		/// dampingFactor) of the total, is spread over all nodes. The setter keeps it within 0..1.
		/// </summary>
		private double dampingFactor = 0.85;

		/// <summary>
		/// Upper bound on iteration rounds; not validated, so 0 or a negative value skips iteration
		/// and the initial ranks are stored.
		/// </summary>
		private int maxIterations = 20;

		/// <summary>
		/// 1 uses plain weighted transitions; 2 also scales each successor's share by degree
		/// factors in ComputeTransitionWeights. Only 1 and 2 pass the setter.
		/// </summary>
		private sbyte propagationPolicy = 1;

		/// <summary>
		/// Largest relative change per node that still counts as converged in HasChanged; the
		/// setter rejects negative values.
		/// </summary>
		private double precision = 0.001;

		[SpecialName]
		public virtual double a()
		{
			return this.dampingFactor;
		}

		[SpecialName]
		public virtual void a(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new System.ArgumentException("Damping factor has to be between 0 and 1. Invalid value: " + value);
			}
			this.dampingFactor = value;
		}

		[SpecialName]
		public virtual int b()
		{
			return this.maxIterations;
		}

		[SpecialName]
		public virtual void a(int value)
		{
			this.maxIterations = value;
		}

		[SpecialName]
		public virtual sbyte c()
		{
			return this.propagationPolicy;
		}

		[SpecialName]
		public virtual void a(sbyte value)
		{
			if (value != 1 && value != 2)
			{
				throw new System.ArgumentException("No valid propagation policy value: " + value);
			}
			this.propagationPolicy = value;
		}

		[SpecialName]
		public virtual double d()
		{
			return this.precision;
		}

		[SpecialName]
		public virtual void b(double value)
		{
			if (value < 0.0)
			{
				throw new System.ArgumentException("Precision may not be negative: " + value);
			}
			this.precision = value;
		}

		/// <summary>
		/// Returns the sum of the final ranks, or 0 for an empty graph, in which case nothing is
		/// written to result.
		/// </summary>
		public virtual double a(zaldaNia.Algorithms.Graph graph, NqCc result)
		{
			int nodeCount = graph.yAmf();
			IDataProvider initialRanks = graph.ijb7(BqC5.uqCo);
			if (nodeCount == 0)
			{
				return 0.0;
			}
			// A single node needs no iteration: it gets its initial rank, or 1.0 when no initial
			// ranks are given.
			if (nodeCount == 1)
			{
				double rank = (initialRanks != null) ? initialRanks.GetDouble(graph.DAmL()[0]) : 1.0;
				result.SetDouble(graph.aApH, rank);
				return rank;
			}
			XqXT edgeWeights = graph.Cjb0();
			// Parallel edges are merged before reverse edges are added, so each added reverse edge
			// copies the already summed weight.
			chOO hider = this.AggregateEdgeWeights(graph, edgeWeights);
			Phhn addedEdges = this.AddReverseEdges(graph, hider, edgeWeights);
			double[] ranks = new double[nodeCount];
			double[] nextRanks = new double[nodeCount];
			double rankSum = this.InitializeRanks(graph, ranks, initialRanks);
			double[] transitionWeights = this.ComputeTransitionWeights(graph, edgeWeights);
			double[] nodeWeights = this.ComputeNodeWeights(graph);
			khli timer = khli.shl7(graph);
			// Stops at maxIterations, when the timer reports expiry, or after the first round in
			// which no rank changes by more than precision.
			for (int iteration = 0; iteration < this.maxIterations; iteration++)
			{
				if (timer.nYq9())
				{
					break;
				}
				// The previous round's total is passed in so the teleport share scales with the
				// rank mass actually present.
				this.Iterate(graph, ranks, nextRanks, rankSum, transitionWeights, nodeWeights);
				rankSum = 0.0;
				for (int i = 0; i < ranks.Length; i++)
				{
					rankSum += nextRanks[i];
				}
				// Compared before the swap; afterwards ranks holds the newest values, which
				// StoreRanks writes even when the loop ends on the timer.
				bool changed = this.HasChanged(ranks, nextRanks);
				double[] swap = ranks;
				ranks = nextRanks;
				nextRanks = swap;
				if (!changed)
				{
					break;
				}
			}
			this.StoreRanks(graph, result, ranks);
			// Added reverse edges are removed first, then the hider is called, then the edge
			// weight map is passed to graph.Fjbv.
			fqJR edges = addedEdges.thhs();
			while (edges.vj5N())
			{
				graph.kjbl(edges.SjnK);
				edges.fj57();
			}
			hider.xY6i();
			graph.Fjbv(edgeWeights);
			return rankSum;
		}

		private void StoreRanks(zaldaNia.Algorithms.Graph graph, NqCc result, double[] ranks)
		{
			gqJh nodes = graph.Vjbm();
			while (true)
			{
				if (!nodes.vj5N())
				{
					break;
				}
				rAp6 node = nodes.qjnJ;
				result.SetDouble(node, ranks[node.mApJ()]);
				nodes.fj57();
			}
		}

		/// <summary>
		/// For each node, keeps one out-edge per distinct target and stores on it the summed weight
		/// of all edges to that target; self-loops and the other parallel edges are hidden.
		/// Example: two edges A to B with weights 2 and 3 leave one edge of weight 5. Missing
		/// weights count as 1.0.
		/// </summary>
		private chOO AggregateEdgeWeights(zaldaNia.Algorithms.Graph graph, XqXT edgeWeights)
		{
			IDataProvider weights = graph.ijb7(BqC5.WqCX);
			chOO hider = new chOO(graph);
			Phhn hiddenEdges = new Phhn();
			Bqwq edgeByTarget = new Bqwq();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				// Cleared per node, so only parallel edges that share a source are merged.
				edgeByTarget.Clear();
				fqJR edges = node.BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					double weight = (weights != null) ? weights.GetDouble(edge) : 1.0;
					rAp6 target = edge.Target;
					if (target == node)
					{
						hiddenEdges.Add(edge);
					}
					else if (!edgeByTarget.ContainsKey(target))
					{
						edgeByTarget.set_Item(target, edge);
						edgeWeights.SetDouble(edge, weight);
					}
					else
					{
						zaldaNia.Algorithms.Edge existing = (zaldaNia.Algorithms.Edge)edgeByTarget.get_Item(target);
						edgeWeights.SetDouble(existing, edgeWeights.GetDouble(existing) + weight);
						hiddenEdges.Add(edge);
					}
					edges.fj57();
				}
				nodes.fj57();
			}
			hider.xjbP(hiddenEdges);
			return hider;
		}

		/// <summary>
		/// Reads directedness per edge: above 0 the edge stays as it is; 0 or below makes it usable
		/// backwards, adding a reverse edge with the same weight when none exists. A negative value
		/// also hides the original, but where a reverse already exists only if that reverse is
		/// itself above 0. Returns the added edges so a() can remove them.
		/// </summary>
		private Phhn AddReverseEdges(zaldaNia.Algorithms.Graph graph, chOO hider, XqXT edgeWeights)
		{
			Phhn addedEdges = new Phhn();
			IDataProvider directedness = graph.ijb7(BqC5.xqCJ);
			if (directedness == null)
			{
				return addedEdges;
			}
			oqwb handled = new oqwb();
			// Iterates a copy of the edge list, so newly added reverse edges are not visited.
			fqJR edges = new Phhn(graph.Cjbp()).thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!handled.Contains(edge))
				{
					double directed = directedness.GetDouble(edge);
					if (directed <= 0.0)
					{
						zaldaNia.Algorithms.Edge reverse = edge.Target.aApi(edge.Source);
						bool hideEdge = true;
						if (reverse != null)
						{
							// The existing reverse is marked so that when the loop reaches it, it
							// is not handled a second time.
							handled.Add(reverse);
							hideEdge = directedness.GetDouble(reverse) > 0.0;
						}
						else
						{
							zaldaNia.Algorithms.Edge newEdge = graph.fjbV(edge.Target, edge.Source);
							edgeWeights.SetDouble(newEdge, edgeWeights.GetDouble(edge));
							addedEdges.Add(newEdge);
						}
						if (hideEdge && directed < 0.0)
						{
							hider.xjbP(edge);
						}
					}
				}
				edges.fj57();
			}
			return addedEdges;
		}

		/// <summary>
		/// Fills ranks from the initial-rank provider, clamping negatives to 0, and returns their
		/// sum; without a provider every rank is 1.0 and the sum is the node count.
		/// </summary>
		private double InitializeRanks(zaldaNia.Algorithms.Graph graph, double[] ranks, IDataProvider initialRanks)
		{
			double result;
			if (initialRanks != null)
			{
				double sum = 0.0;
				gqJh nodes = graph.Vjbm();
				while (true)
				{
					if (!nodes.vj5N())
					{
						break;
					}
					rAp6 node = nodes.qjnJ;
					double rank = System.Math.Max(0.0, initialRanks.GetDouble(node));
					sum += rank;
					ranks[node.mApJ()] = rank;
					nodes.fj57();
				}
				result = sum;
			}
			else
			{
				int nodeCount = graph.yAmf();
				double initialRank = 1.0;
				Mqfm.b(ranks, initialRank);
				result = (double)nodeCount;
			}
			return result;
		}

		/// <summary>
		/// Builds a probability per edge index: for each node with out-edges, weight = edge weight
		/// times the target's node weight, normalized so the node's outgoing values sum to 1.
		/// Example: targets weighted 1 and 3 get 0.25 and 0.75. If the sum is 0 the entries stay 0
		/// and Iterate treats the node as dangling.
		/// </summary>
		private double[] ComputeTransitionWeights(zaldaNia.Algorithms.Graph graph, XqXT edgeWeights)
		{
			IDataProvider nodeWeights = graph.ijb7(BqC5.QqCW);
			if (nodeWeights == null)
			{
				nodeWeights = Jh3E.oh3x((object)1.0);
			}
			double[] transitions = new double[graph.vAmy()];
			NqCc targetWeights = graph.IjbT();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (node.XApW() != 0)
				{
					double sum = 0.0;
					fqJR edges = node.BApE(null);
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 target = edge.Target;
						double weight = edgeWeights.GetDouble(edge) * nodeWeights.GetDouble(target);
						sum += weight;
						// Keyed by target, which gives one entry per out-edge because
						// AggregateEdgeWeights left at most one edge per target.
						targetWeights.SetDouble(target, weight);
						edges.fj57();
					}
					// Policy 2 multiplies each successor's weight by its share of the successors'
					// summed YAp5 and of their summed XApW; the second factor is 1.0 when that sum
					// is 0.
					if (this.propagationPolicy == 2)
					{
						double inDegreeSum = 0.0;
						double outDegreeSum = 0.0;
						gqJh successors = node.LApb();
						while (successors.vj5N())
						{
							rAp6 successor = successors.qjnJ;
							inDegreeSum += successor.YAp5();
							outDegreeSum += successor.XApW();
							successors.fj57();
						}
						sum = 0.0;
						successors = node.LApb();
						while (successors.vj5N())
						{
							rAp6 successor = successors.qjnJ;
							double baseWeight = targetWeights.GetDouble(successor);
							double inFactor = successor.YAp5() / inDegreeSum;
							double outFactor = (outDegreeSum > 0.0) ? successor.XApW() / outDegreeSum : 1.0;
							double weight = baseWeight * inFactor * outFactor;
							sum += weight;
							targetWeights.SetDouble(successor, weight);
							successors.fj57();
						}
					}
					if (sum > 0.0)
					{
						double factor = 1.0 / sum;
						fqJR outEdges = node.BApE(null);
						while (outEdges.vj5N())
						{
							zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
							transitions[edge.nAyb()] = targetWeights.GetDouble(edge.Target) * factor;
							outEdges.fj57();
						}
					}
				}
				nodes.fj57();
			}
			graph.Djb6(targetWeights);
			return transitions;
		}

		/// <summary>
		/// Returns per-node teleport weights scaled to average 1: factor = nodeCount / sum.
		/// Example: weights 1 and 3 on two nodes give 0.5 and 1.5. Without a provider, or when the
		/// sum is not positive, every weight is 1.0.
		/// </summary>
		private double[] ComputeNodeWeights(zaldaNia.Algorithms.Graph graph)
		{
			double[] weights = new double[graph.yAmf()];
			IDataProvider nodeWeights = graph.ijb7(BqC5.QqCW);
			if (nodeWeights != null)
			{
				double sum = 0.0;
				gqJh nodes = graph.Vjbm();
				while (true)
				{
					if (!nodes.vj5N())
					{
						break;
					}
					rAp6 node = nodes.qjnJ;
					sum += nodeWeights.GetDouble(node);
					nodes.fj57();
				}
				if (sum > 0.0)
				{
					double factor = (double)graph.yAmf() / sum;
					gqJh weightedNodes = graph.Vjbm();
					while (true)
					{
						if (!weightedNodes.vj5N())
						{
							break;
						}
						rAp6 node = weightedNodes.qjnJ;
						weights[node.mApJ()] = nodeWeights.GetDouble(node) * factor;
						weightedNodes.fj57();
					}
					return weights;
				}
			}
			double defaultWeight = 1.0;
			Mqfm.b(weights, defaultWeight);
			return weights;
		}

		/// <summary>
		/// One iteration step into nextRanks. Each node sends dampingFactor times its rank along
		/// its transitions; nodes whose transitions sum to 0 add that amount divided by nodeCount
		/// to spread. Example: 2 nodes, rankSum 2 and damping 0.85 start with spread 0.15.
		/// </summary>
		private void Iterate(zaldaNia.Algorithms.Graph graph, double[] ranks, double[] nextRanks, double rankSum, double[] transitionWeights, double[] nodeWeights)
		{
			Mqfm.b(nextRanks, 0.0);
			int nodeCount = graph.yAmf();
			double spread = rankSum * (1.0 - this.dampingFactor) / (double)nodeCount;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				double dampedRank = ranks[node.mApJ()] * this.dampingFactor;
				double weightSum = 0.0;
				fqJR edges = node.BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					double transition = transitionWeights[edge.nAyb()];
					weightSum += transition;
					nextRanks[edge.Target.mApJ()] += transition * dampedRank;
					edges.fj57();
				}
				if (weightSum == 0.0)
				{
					spread += dampedRank / nodeCount;
				}
				nodes.fj57();
			}
			// Node weights average 1, so this adds spread times nodeCount in total, which keeps
			// the overall rank equal to rankSum.
			for (int i = 0; i < graph.yAmf(); i++)
			{
				nextRanks[i] += spread * nodeWeights[i];
			}
		}

		/// <summary>
		/// Returns true as soon as one node's relative change exceeds precision; where the old rank
		/// is 0 the new rank itself is compared. Example: precision 0.001, old 2.0, new 2.003 gives
		/// 0.0015, so iteration continues.
		/// </summary>
		private bool HasChanged(double[] ranks, double[] nextRanks)
		{
			for (int i = 0; i < ranks.Length; i++)
			{
				double oldRank = ranks[i];
				double newRank = nextRanks[i];
				if (oldRank == 0.0)
				{
					if (newRank >= this.precision)
					{
						return true;
					}
				}
				else
				{
					if (System.Math.Abs((newRank - oldRank) / oldRank) > this.precision)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
