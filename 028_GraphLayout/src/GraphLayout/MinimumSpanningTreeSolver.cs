/*
 * Computes a spanning tree over the part of a graph left after node and edge exclusions, and
 * reports its edges in terms of the original graph together with a total weight. Compute and
 * ComputeAsync both call Prepare first, which fills a fresh SpanningTreeState with the included
 * nodes and edges and their costs. Solve then builds a SubgraphView from that state and takes the
 * uniform route or the cost-driven route depending on HasUniformCosts. Either route wraps any
 * failure in InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	/// <summary>
	/// Finds a minimum-cost spanning tree of a graph.
	/// </summary>
	/// <remarks>
	/// A <em>spanning tree</em> of a graph <i>G</i> is a tree that contains all of <i>G</i>'s nodes and
	/// some of its edges. It is minimum-cost if, among all spanning trees, the sum of
	/// edge costs is minimal.
	/// <h3>Edge costs</h3>
	/// If an edge cost mapping is provided the algorithm considers the given mapping for
	/// calculating the spanning tree. If no mapping is provided or all edges have the same costs,
	/// any spanning tree is minimal and a uniform spanning tree is calculated.
	/// </remarks>
	public class MinimumSpanningTreeSolver
	{
		private DataMap<IEdge, double> edgeCosts;
		private ItemFilter<INode> excludedNodes;
		private ItemFilter<IEdge> excludedEdges;

		/// <summary>
		/// Per-run state: the node and edge selection from ElementSelection, plus the costs taken
		/// from EdgeCosts for the selected edges. Each call creates its own instance.
		/// </summary>
		private sealed class SpanningTreeState : ElementSelection
		{
			public EdgeBoundMap<IEdge, double> costs;
		}

		/// <summary>
		/// Bundles the owner, the graph and the prepared state so that Solve can be handed to the
		/// task runner as a parameterless delegate.
		/// </summary>
		private sealed class SpanningTreeRunner
		{
			public MinimumSpanningTreeSolver Owner;
			public IGraph Graph;
			public SpanningTreeState State;

			internal SpanningTreeResult Execute()
			{
				return this.Owner.Solve(this.Graph, this.State);
			}
		}
		
		[NotNull]
		public DataMap<IEdge, double> EdgeCosts
		{
			get
			{
				// Lazily creates an empty map and stores it, so repeated reads return the same
				// instance for callers to fill.
				return this.edgeCosts = ((this.edgeCosts != null) ? this.edgeCosts : new DataMap<IEdge, double>());
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.edgeCosts = value;
			}
		}

		[NotNull]
		public SpanningTreeResult Compute([NotNull] IGraph graph)
		{
			SpanningTreeState state = new SpanningTreeState();
			{
				Prepare(graph, state);
				return Solve(graph, state);
			}
		}

		[NotNull]
		public System.Threading.Tasks.Task<SpanningTreeResult> ComputeAsync([NotNull] IGraph graph)
		{
			SpanningTreeRunner runner = new SpanningTreeRunner();
			{
				runner.Owner = this;
				runner.Graph = graph;
				runner.State = new SpanningTreeState();
				{
					Prepare(runner.Graph, runner.State);
					// Prepare runs on the calling thread before the task is created, so its
					// exceptions are thrown by ComputeAsync itself. Only Solve goes through
					// TaskRunner.CVyG.
					return TaskRunner<SpanningTreeResult>.CVyG(new System.Func<SpanningTreeResult>(runner.Execute));
				}
			}
		}

		private SpanningTreeResult Solve(IGraph a, SpanningTreeState c)
		{
			try
			{
				// The node and edge lists are passed only when the state reports filtering;
				// otherwise null is passed.
				SubgraphView subgraph = new SubgraphView(a, c.filterNodes ? c.Nodes : null, c.filterEdges ? c.Edges : null);
				if (HasUniformCosts(c, c.costs))
				{
					EdgeCollection treeEdges = SpanningTreeAlgorithms.Uniform(subgraph.Subgraph);
					// With equal costs every tree edge costs the same, so the first selected
					// edge's cost stands for all of them; without a cost map each edge counts as
					// 1.0. For example, 4 tree edges at cost 2.5 give 10.0, and 4 edges with no
					// map give 4.0.
					double edgeCost = c.costs != null && System.Linq.Enumerable.Any<IEdge>(c.Edges) ? c.costs[System.Linq.Enumerable.First<IEdge>(c.Edges)] : 1.0;
					SpanningTreeResult uniformResult = new SpanningTreeResult();
					uniformResult.Edges = ListWrapper<IEdge>.FromListEnumerable(subgraph.ToOriginalEdges(treeEdges));
					uniformResult.SetTotalWeight(((ResultList) treeEdges).Count * edgeCost);
					return uniformResult;
				}
				// Costs differ, so the tree is computed against the cost provider. The weight is
				// the sum of the provider's value for each tree edge; for example, edges costing
				// 1, 2 and 4 give 7.
				Capacity costs = MappingExtensions.ToEdgeProvider<double>(subgraph, c.costs);
				EdgeCollection minimumEdges = SpanningTreeAlgorithms.Minimum(subgraph.Subgraph, (IDataProvider) costs);
				double totalWeight = 0.0;
				using (System.Collections.Generic.IEnumerator<zaldaNia.Algorithms.Edge> enumerator = minimumEdges.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						zaldaNia.Algorithms.Edge edge = enumerator.Current;
						totalWeight += costs.xSZI(edge);
					}
				}
				SpanningTreeResult result = new SpanningTreeResult();
				result.Edges = ListWrapper<IEdge>.FromListEnumerable(subgraph.ToOriginalEdges(minimumEdges));
				result.SetTotalWeight(totalWeight);
				return result;
			}
			catch (System.Exception ex)
			{
				// Any failure, including one from the algorithm, resurfaces as
				// InvalidOperationException with the same message and the cause as inner
				// exception.
				throw new System.InvalidOperationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns true when there is no cost map, when there are no selected edges, or when every
		/// selected edge has exactly the first edge's cost. The comparison is exact, so 1.0 and
		/// 1.0000001 count as different.
		/// </summary>
		private bool HasUniformCosts([NotNull] SpanningTreeState state, EdgeBoundMap<IEdge, double> costs)
		{
			if (costs == null)
			{
				return true;
			}
			while (System.Linq.Enumerable.Any<IEdge>(state.Edges))
			{
				double firstCost = costs[System.Linq.Enumerable.First<IEdge>(state.Edges)];
				using (System.Collections.Generic.IEnumerator<IEdge> enumerator = state.Edges.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IEdge edge = enumerator.Current;
						if (costs[edge] != firstCost)
						{
							return false;
						}
					}
				}
				return true;
			}
			return true;
		}

		[NotNull]
		public ItemFilter<INode> ExcludedNodes
		{
			get
			{
				return this.excludedNodes = ((this.excludedNodes != null) ? this.excludedNodes : new ItemFilter<INode>());
			}
			set
			{
				this.excludedNodes = value;
			}
		}

		[NotNull]
		public ItemFilter<IEdge> ExcludedEdges
		{
			get
			{
				return this.excludedEdges = ((this.excludedEdges != null) ? this.excludedEdges : new ItemFilter<IEdge>());
			}
			set
			{
				this.excludedEdges = value;
			}
		}

		private void Prepare(IGraph a, SpanningTreeState c)
		{
			c.Initialize(a, this.excludedNodes, this.excludedEdges);
			// Costs are looked up only for the edges left after exclusions, and this happens
			// before Solve runs.
			c.costs = MappingExtensions.CopyMapperValues<IEdge, double>(this.edgeCosts, c.Edges);
		}
		
		public sealed class SpanningTreeResult
		{
			private ListWrapper<IEdge> edges;
			private double totalWeight;
			
			internal SpanningTreeResult()
			{
			}
			
			[NotNull]
			public ListWrapper<IEdge> Edges
			{
				get
				{
					return this.edges;
				}
				internal set
				{
					this.edges = value;
				}
			}
			
			public double GetTotalWeight()
			{
				return this.totalWeight;
			}

			internal void SetTotalWeight(double a)
			{
				this.totalWeight = a;
			}
		}
	}
}
