using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// A layout algorithm that routes all edges of a graph based on the channel edge routing approach.
	/// </summary>
	/// <remarks>
	/// <p>
	/// The channel edge router takes as input a graph whose nodes have fixed positions and sizes.
	/// All nodes must have a width and height greater than zero.
	/// </p>
	/// <p>
	/// The routing is done in two steps. In the first step the <see cref="PathFinderStrategy"/>
	/// is invoked to find routes for the edges. In the second step the
	/// <see cref="EdgeDistributionStrategy"/> is invoked to distribute the edge segments.
	/// </p>
	/// </remarks>
	public class ChannelEdgeRouter : CoreDelegatingLayouter
	{

		/// <summary>Data provider key that marks the edges to be routed. </summary>
		public static readonly object AffectedEdgesDpKey = "y.layout.router.ChannelEdgeRouter.AFFECTED_EDGES";

		/// <summary>
		/// Flag that indicates that the node sizes have been verified (by the channelEdgeRouter) as a preparation to the final routing phase.
		/// </summary>
		private static readonly string nodeSizeCheckedDpKey = "y.layout.router.CHANNEL_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

		/// <summary>
		/// The layouter that determines the path finder strategy.
		/// </summary>
		ILayoutStage routingSubAlgorithm;
		/// <summary>
		/// The layouter that determines the edge distribution algorithm.
		/// </summary>
		ILayoutStage edgeDistributionOrderingAlgorithm;


		/// <summary>
		/// Instantiates a channel edge router with default settings.
		/// </summary>
		public ChannelEdgeRouter()
		{
			OrthogonalPatternEdgeRouter pathFinder = new OrthogonalPatternEdgeRouter();
			// Both default steps share the same key, so marking edges under it restricts path
			// finding and distribution alike.
			pathFinder.AffectedEdgesDpKey = AffectedEdgesDpKey;
			routingSubAlgorithm = pathFinder;
			OrthogonalSegmentDistributionStage distribution = new OrthogonalSegmentDistributionStage();
			distribution.AffectedEdgesDpKey = AffectedEdgesDpKey;
			edgeDistributionOrderingAlgorithm = distribution;
		}

		/// <summary>
		/// Checks whether the edge router can be applied on the given graph.
		/// </summary>
		/// <remarks>
		/// Returns false if some node has a width or height of zero, otherwise returns
		/// whether the core layouter, if any, can handle the graph.
		/// </remarks>
		/// <seealso cref="checkNodeSizeGreaterZero" />
		public override bool CanLayout(LayoutGraph graph)
		{
			// When the marker provider is present, an enclosing run already validated node sizes,
			// so the check is skipped here.
			if (graph.GetDataProvider(nodeSizeCheckedDpKey) == null)
			{
				try
				{
					checkNodeSizeGreaterZero(graph);
				}
				catch (ArgumentException)
				{
					// The size check signals failure by exception; here it is turned into a false
					// result instead of propagating.
					return false;
				}
			}
			ILayoutStage core = CoreLayouter;
			if (core == null)
			{
				return true;
			}
			return core.CanLayout(graph);
		}

		/// <summary>
		/// Processes the layout algorithm for the given graph.
		/// </summary>
		/// <param name="graph"> Layout graph instance to process. </param>
		/// <seealso cref="PathFinderStrategy"/>
		/// <seealso cref="EdgeDistributionStrategy"/>
		public override void PerformLayout(LayoutGraph graph)
		{
			bool remove = false;
			// The marker is added only by the run that performed the check, and removed by that
			// same run, so nested routers see it and skip revalidation.
			if (graph.GetDataProvider(nodeSizeCheckedDpKey) == null)
			{
				checkNodeSizeGreaterZero(graph);
				// Registered before the core layout and both routing steps so that any of them
				// that are channel edge routers do not check again.
				graph.AddDataProvider(nodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
				remove = true;
			}

			try
			{
				// The core layout runs before routing, so routes follow node positions as the core
				// leaves them.
				ApplyCoreLayout(graph);
				// With no edges neither routing step runs, though the core layout and the size check
				// still do.
				if (graph.EdgeCount > 0)
				{
					// path finding step
					if (routingSubAlgorithm != null)
					{
						// Routers of this type are wrapped so group nodes are handled by the group
						// stage; any other strategy is called directly.
						if (routingSubAlgorithm is OrthogonalEdgeRouter2)
						{
							new GroupNodeRouterStage(routingSubAlgorithm).PerformLayout(graph);
						}
						else
						{
							routingSubAlgorithm.PerformLayout(graph);
						}
					}
					// edge distribution step
					if (edgeDistributionOrderingAlgorithm != null)
					{
						edgeDistributionOrderingAlgorithm.PerformLayout(graph);
					}
				}
			}
			finally
			{
				if (remove)
				{
					graph.RemoveDataProvider(nodeSizeCheckedDpKey);
				}
			}
		}

		private void checkNodeSizeGreaterZero(LayoutGraph graph)
		{
			checkNodeSizeGreaterZero(graph, graph);
		}

		private void checkNodeSizeGreaterZero(IDataProviderHost host, ILayoutDataProvider layout)
		{
			// Without a grouping provider every node is treated as a normal node.
			IDataAccessor groupDP = host.GetDataProvider(GroupingKeys.GroupDpKey);
			if (groupDP == null)
			{
				groupDP = DataProviderFactory.CreateConstantDataProvider(false);
			}
			for (IIterator it = host.GetNodeObjects(); it.HasNext; )
			{
				object node = it.Next();
				if (groupDP.GetBool(node))
				{
					ValidateGroupNodeSize(layout, node);
				}
				else
				{
					ValidateNodeSize(layout, node);
				}
			}
		}

		/// <summary>
		/// Throws an <see cref="ArgumentException"/> if the given node has a width or height of zero.
		/// </summary>
		protected virtual void ValidateNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			// Only exact zero is rejected; negative or tiny sizes pass this check.
			if (nodeLayout.Width == 0d || nodeLayout.Height == 0d)
			{
				throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		/// <summary>
		/// Throws an <see cref="ArgumentException"/> if the given group node has a width or height of zero.
		/// </summary>
		protected virtual void ValidateGroupNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width == 0d || nodeLayout.Height == 0d)
			{
				throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		#region Properties

		/// <summary>
		/// A layout algorithm implementing the actual path finding step of the channel edge routing approach.
		/// </summary>
		/// <remarks>
		/// The default value is a <see cref="OrthogonalPatternEdgeRouter" /> instance.
		/// </remarks>
		public virtual ILayoutStage PathFinderStrategy
		{
			get { return routingSubAlgorithm; }
			set { routingSubAlgorithm = value; }
		}

		/// <summary>
		/// A layout algorithm implementing the edge distribution step of the channel edge routing approach.
		/// </summary>
		/// <remarks>
		/// The default value is a <see cref="OrthogonalSegmentDistributionStage" /> instance.
		/// </remarks>
		public virtual ILayoutStage EdgeDistributionStrategy
		{
			get { return edgeDistributionOrderingAlgorithm; }
			set { edgeDistributionOrderingAlgorithm = value; }
		}

		#endregion //Properties

		/// <summary>
		/// An orthogonal edge router that routes only the edges marked by the
		/// <see cref="AffectedEdgesDpKey"/> data provider, or all edges if there is no such provider.
		/// </summary>
		public class SelectiveEdgeRouter : OrthogonalEdgeRouter2
		{
			private object affectedEdgesDpKey;

			/// <summary>
			/// Creates a new instance that uses <see cref="ChannelEdgeRouter.AffectedEdgesDpKey"/>.
			/// </summary>
			public SelectiveEdgeRouter()
			{
				affectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
			}

			/// <summary>
			/// Returns true if there is no core layouter or if the core layouter can handle the given graph.
			/// </summary>
			public override bool CanLayout(LayoutGraph graph)
			{
				ILayoutStage core = CoreLayouter;
				return core == null || core.CanLayout(graph);
			}

			/// <summary>
			/// Processes the layout algorithm for the given graph.
			/// </summary>
			/// <param name="graph"> Layout graph instance to process. </param>
			public override void PerformLayout(LayoutGraph graph)
			{
				ApplyCoreLayout(graph);
				// The previous selection key is restored after routing so this call does not leave
				// the router reading the affected-edges key.
				object oldDpk = SelectedEdgesDpKey;
				IDataAccessor affectedEdgesDP = graph.GetDataProvider(affectedEdgesDpKey);
				if (affectedEdgesDP == null)
				{
					// No affected-edges provider means every edge is rerouted.
					Scope = RoutingScope.RouteAllEdges;
				}
				else
				{
					Scope = RoutingScope.RouteSelectedEdges;
					SelectedEdgesDpKey = affectedEdgesDpKey;
				}
				// These settings are forced on every call and are not restored afterwards, unlike
				// the selection key.
				TrySetProperty("AllowRigModification", false);
				LocalCrossingMinimization = false;
				base.PerformLayout(graph);
				// Skipped if the base layout throws, leaving the affected-edges key set as the
				// selection key.
				SelectedEdgesDpKey = oldDpk;
			}

			/// <summary>
			/// The data provider key that marks the edges to be routed.
			/// </summary>
			public virtual object AffectedEdgesDpKey
			{
				get { return affectedEdgesDpKey; }
				set { affectedEdgesDpKey = value; }
			}
		}

	}
}
