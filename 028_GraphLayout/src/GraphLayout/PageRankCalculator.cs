using System;
using System.ComponentModel;
using System.Threading.Tasks;

using GraphCore;
using zaldaNia.Algorithms;
using zaldaNia.Graph;
using AsyncHelper = GraphCore.TaskRunner<GraphLayout.PageRankCalculator.PageRankResult>;

namespace GraphLayout
{
	/// <summary>
	/// Calculates PageRank values for the nodes of a graph, see <see cref="CalculateRanks"/>.
	/// <para>
	/// The PageRank of a node can be viewed as its relative importance within the graph.
	/// </para>
	/// </summary>
	/// <seealso cref="CalculateRanks"/>
	public class PageRankCalculator
	{
		private DataMap<INode, double> nodePriorities;
		private DataMap<INode, double> nodeWeights;
		private DataMap<GraphCore.IEdge, double> edgeWeights;
		private DataMap<GraphCore.IEdge, double> edgeCapacities;
		private ItemFilter<INode> sourceNodes;
		private ItemFilter<GraphCore.IEdge> sourceEdges;

		/// <summary>
		/// Field initializers give the defaults 0.001 and 0.85; there is no constructor here.
		/// </summary>
		private double precision = 0.001;
		private double damping = 0.85;

		/// <summary>
		/// Gets or sets the precision for the PageRank value calculation.
		/// </summary>
		/// <value>
		/// The precision.
		/// </value>
		/// <remarks>
		/// The value must not be negative. Default value is 0.001.
		/// </remarks>
		[DefaultValue(0.001)]
		public double Precision
		{
			get { return precision; }
			set
			{
				// Zero is accepted; NaN also passes this check because every comparison with NaN
				// is false.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "Precision must not be negative.");
				}
				precision = value;
			}
		}

		/// <summary>
		/// Gets or sets the damping factor, i.e., the probability that any random surfer will continue surfing.
		/// </summary>
		/// <remarks>
		/// Damping factor is a number between 0 and 1.
		/// </remarks>
		[DefaultValue(0.85)]
		public double Damping
		{
			get { return damping; }
			set
			{
				// Both ends are inclusive. For example, 1.0 is accepted and 1.01 throws.
				if(value > 1 || value < 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "Value must lie between 0 and 1");
				}
				damping = value;
			}
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the priority of each node.
		/// </summary>
		/// <value>
		/// The priority of each node.
		/// </value>
		[NotNull]
		public DataMap<INode, double> NodePriorities
		{
			get { return nodePriorities ?? (nodePriorities = new DataMap<INode, double>()); }
			set
			{
				// Null is rejected here, yet the field is still null until the getter or this
				// setter is first used, and PrepareInput passes it along as it is.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				nodePriorities = value;
			}
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the weight of each node.
		/// </summary>
		/// <value>
		/// The weight of each node.
		/// </value>
		[NotNull]
		public DataMap<INode, double> NodeWeights
		{
			get { return nodeWeights ?? (nodeWeights = new DataMap<INode, double>()); }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				nodeWeights = value;
			}
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the weight of each edge.
		/// </summary>
		/// <value>
		/// The weight of each edge.
		/// </value>
		[NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeWeights
		{
			get { return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>()); }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				edgeWeights = value;
			}
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the capacity of each edge.
		/// </summary>
		/// <value>
		/// The capacity of each edge.
		/// </value>
		[NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeCapacities
		{
			get { return edgeCapacities ?? (edgeCapacities = new DataMap<GraphCore.IEdge, double>()); }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				edgeCapacities = value;
			}
		}

		/// <summary>
		/// Gets or sets the filter that selects the nodes to consider.
		/// </summary>
		[NotNull]
		public ItemFilter<INode> SourceNodes
		{
			get { return sourceNodes ?? (sourceNodes = new ItemFilter<INode>()); }
			// Unlike the map properties, this accepts null, which resets to a fresh empty filter
			// on the next read.
			set { sourceNodes = value; }
		}

		/// <summary>
		/// Gets or sets the filter that selects the edges to consider.
		/// </summary>
		[NotNull]
		public ItemFilter<GraphCore.IEdge> SourceEdges
		{
			get { return sourceEdges ?? (sourceEdges = new ItemFilter<GraphCore.IEdge>()); }
			set { sourceEdges = value; }
		}

		/// <summary>
		/// Calculates the PageRank values for the nodes of the specified graph.
		/// </summary>
		/// <param name="graph">The graph to be processed.</param>
		/// <returns>A new <see cref="PageRankResult"/>.</returns>
		[NotNull]
		public PageRankResult CalculateRanks([NotNull] GraphCore.IGraph graph)
		{
			PageRankInput info = new PageRankInput();
			// No value checks are made here; negative weights or capacities reach the algorithm
			// unchanged.
			PrepareInput(graph, info);
			return Calculate(graph, info);
		}

		/// <summary>
		/// This method wraps <see cref="CalculateRanks"/> in a <see cref="Task{T}"/>.
		/// </summary>
		/// <param name="graph">The graph to be processed.</param>
		/// <returns>A task that calculates the PageRank values in a background thread.</returns>
		[NotNull]
		public Task<PageRankResult> CalculateRanksAsync([NotNull] GraphCore.IGraph graph)
		{
			var info = new PageRankInput();
			// Preparation runs synchronously, so the copied maps reflect the state at the time of
			// the call and not when the task actually runs.
			PrepareInput(graph, info);
			return AsyncHelper.Run(
				() => Calculate(graph, info)
			);
		}

		/// <summary>
		/// Sets up the input object.
		/// </summary>
		/// <param name="graph">The graph to be processed.</param>
		/// <param name="info">A <see cref="PageRankInput"/> structure.</param>
		private void PrepareInput(GraphCore.IGraph graph, PageRankInput info)
		{
			info.Initialize(graph, sourceNodes, sourceEdges);

			info.EdgeWeightMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeWeights, info.Edges);
			info.NodeWeightMap = MappingExtensions.CopyMapperValues<INode, double>(nodeWeights, info.Nodes);
			info.NodePriorityMap = MappingExtensions.CopyMapperValues<INode, double>(nodePriorities, info.Nodes);
			info.EdgeCapacityMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeCapacities, info.Edges);
		}

		/// <summary>
		/// Implementation of the main method, <see cref="CalculateRanks"/>
		/// </summary>
		/// <param name="graph">The graph to be processed.</param>
		/// <param name="info">A <see cref="PageRankInput"/> structure.</param>
		/// <returns>A <see cref="PageRankResult"/>.</returns>
		private PageRankResult Calculate(GraphCore.IGraph graph, PageRankInput info) {
			try {
				var dap = new SubgraphView(graph, info.filterNodes ? info.Nodes : null, info.filterEdges ? info.Edges : null);
				// Filled by the algorithm with one score per subgraph node, keyed by the original
				// nodes.
				var nodeWeight = new NodeDictionary<INode, double>();
				// Maps that were never created are passed as null so the algorithm uses its
				// defaults and does not treat them as all-zero weights.
				var graphMeasure = AlgorithmCore.AcyclicityCheck.PageRank(dap.Subgraph, dap.AsNodeDataMap<double>(nodeWeight), info.NodePriorityMap != null ? dap.AsDataProvider<INode, double>(info.NodePriorityMap) : null, info.NodeWeightMap != null ? dap.AsDataProvider<INode, double>(info.NodeWeightMap) : null, info.EdgeWeightMap != null ? dap.AsDataProvider<GraphCore.IEdge, double>(info.EdgeWeightMap) : null, info.EdgeCapacityMap != null ? dap.AsDataProvider<GraphCore.IEdge, double>(info.EdgeCapacityMap) : null, damping, precision);
				var result = new PageRankResult {
					Scores = new ReadOnlyMap<INode, double>(nodeWeight),
				};
				// The returned graph measure is kept apart from the per-node scores in Scores.
				result.SetTotalScore(graphMeasure);
				return result;
			} catch (Exception ex) {
				// Any failure is wrapped in InvalidOperationException with the original exception
				// kept as the inner exception, the same as in ClusterTreeBuilder.
				throw new InvalidOperationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Helper structure to keep the references to data providers local.
		/// </summary>
		private sealed class PageRankInput : ElementSelection
		{
			public EdgeBoundMap<GraphCore.IEdge, double> EdgeWeightMap;
			public EdgeBoundMap<INode, double> NodeWeightMap;
			public EdgeBoundMap<INode, double> NodePriorityMap;
			public EdgeBoundMap<GraphCore.IEdge, double> EdgeCapacityMap;
		}

		/// <summary>
		/// Holds the result of the PageRank algorithm, i.e. the score of each node and the total score of the graph.
		/// </summary>
		public sealed class PageRankResult
		{
			private double totalScore;

			internal PageRankResult() {}

			/// <summary>
			/// Gets the score of each node.
			/// </summary>
			[NotNull]
			public ReadOnlyMap<INode, double> Scores { get; internal set; }

			/// <summary>
			/// Gets the PageRank value of the provided graph.
			/// </summary>
			public double GetTotalScore() {
				return totalScore;
			}

			internal void SetTotalScore(double value) {
				totalScore = value;
			}
		}
	}
}
