using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary> 
	/// Layout stage that divides the graph into partitions, lays out the partitions with the
	/// core layout algorithm, places them and routes the edges between them.
	/// </summary>
	public class PartitionLayoutStage:CoreDelegatingLayouter
	{
		internal IPartitionFinder partitionFinder;
		internal IPartitionPlacer partitionPlacer;
		internal IInterEdgeRouter interEdgeRouter;
		public override bool CanLayout(LayoutGraph graph)
		{
			return CanApplyCoreLayout(graph);
		}
		
		public override void PerformLayout(LayoutGraph graph)
		{
			// Placer and router may be null and are then skipped, but the finder is required.
			if (partitionFinder == null)
			{
				throw new System.InvalidOperationException("PartitionFinder must not be null");
			}
			INodeMap clusterIDMap = graph.CreateNodeMap();
			partitionFinder.FindPartitions(graph, clusterIDMap);
			
			IEdgeMap interEdgeDP = graph.CreateEdgeMap();
			
			// An edge is an inter-edge when its end nodes carry different partition IDs.
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge e = edges.Edge;
				interEdgeDP.SetBool(e, clusterIDMap.GetInt(e.Source) != clusterIDMap.GetInt(e.Target));
				edges.Next();
			}
			
			if (CoreLayouter != null)
			{
				// Inter-edges are hidden so the core layout sees each partition on its own, and
				// they are unhidden before placing and routing.
				GraphHider hider = new GraphHider(graph);
				hider.HideEdges(new EdgeList(graph.CreateEdgeCursor(), interEdgeDP));
				CoreLayouter.PerformLayout(graph);
				hider.UnhideAll();
			}
			if (partitionPlacer != null)
			{
				partitionPlacer.PlacePartitions(graph, clusterIDMap, interEdgeDP);
			}
			if (interEdgeRouter != null)
			{
				interEdgeRouter.RouteInterEdges(graph, clusterIDMap, interEdgeDP);
			}
			
			// Both maps are disposed only on normal return; if a strategy throws they stay
			// allocated.
			graph.DisposeEdgeMap(interEdgeDP);
			graph.DisposeNodeMap(clusterIDMap);
		}
		public virtual IPartitionFinder PartitionFinder
		{
			get
			{
				return this.partitionFinder;
			}
			set
			{
				this.partitionFinder = value;
			}
			
		}
		public virtual IPartitionPlacer PartitionPlacer
		{
			get
			{
				return this.partitionPlacer;
			}
			set
			{
				this.partitionPlacer = value;
			}
		}
		public virtual IInterEdgeRouter InterEdgeRouter
		{
			get
			{
				return this.interEdgeRouter;
			}
			set
			{
				this.interEdgeRouter = value;
			}
		}

		public PartitionLayoutStage()
		{
		}
		//~ inner classes
		
		/// <summary> 
		/// Inter-edge router that uses a <see cref="ChannelEdgeRouter" /> for the
		/// inter-edges.
		/// </summary>
		public class PolylineInterEdgeRouter:IInterEdgeRouter
		{
			private ChannelEdgeRouter router;
			private System.Object interEdgeDPKey;
			private bool routeInterEdgesOnly;
			private double margin;
			public PolylineInterEdgeRouter()
			{
				ChannelEdgeRouter.SelectiveEdgeRouter pathFinder = new ChannelEdgeRouter.SelectiveEdgeRouter();
				pathFinder.BendStrategy = RouteStrategy.Shortpath;
				pathFinder.CenterToSpaceRatio = (0.75);
				this.router = new ChannelEdgeRouter();
				this.router.PathFinderStrategy = pathFinder;
				this.interEdgeDPKey = LayouterKeys.SelectedEdgesDpKey;
				this.routeInterEdgesOnly = false;
				// A negative margin is a valid setting; DoLayoutImpl then uses the sign to decide
				// which dummy nodes to create.
				this.margin = - 1;
			}

			public virtual bool RouteInterEdgesOnly
			{
				get
				{
					return routeInterEdgesOnly;
				}
				set
				{
					this.routeInterEdgesOnly = value;
				}
			}

			public virtual object InterEdgeDPKey
			{
				get
				{
					return interEdgeDPKey;
				}
				set
				{
					this.interEdgeDPKey = value;
				}
			}

			public virtual ChannelEdgeRouter PathRouter
			{
				get
				{
					return this.router;
				}
				set
				{
					this.router = value;
				}
			}

			public virtual double Margin
			{
				get
				{
					return margin;
				}
				set
				{
					this.margin = value;
				}
			}

			public virtual void  RouteInterEdges(LayoutGraph graph, IDataAccessor partitionIDDP, IDataAccessor interEdgeDP)
			{
				if (routeInterEdgesOnly)
				{
					RouteInterEdgesOnlyImpl(graph, interEdgeDP);
					return;
				}
				RouteInterEdgesAndRestoreClusters(graph, interEdgeDP);
			}
			private void  RouteInterEdgesOnlyImpl(LayoutGraph graph, IDataAccessor interEdgeDP)
			{
				// The inter-edge map is registered under the key that the path finder and
				// distribution stage are pointed at, so only inter-edges are routed.
				IDataAccessor oldInterEdges = graph.GetDataProvider(this.interEdgeDPKey);
				graph.AddDataProvider(this.interEdgeDPKey, interEdgeDP);
				ILayoutStage ilayouter = router.PathFinderStrategy;
				if (ilayouter is ChannelEdgeRouter.SelectiveEdgeRouter)
				{
					((ChannelEdgeRouter.SelectiveEdgeRouter) ilayouter).AffectedEdgesDpKey = this.interEdgeDPKey;
				}
				else if (ilayouter is OrthogonalPatternEdgeRouter)
				{
					((OrthogonalPatternEdgeRouter) ilayouter).AffectedEdgesDpKey = this.interEdgeDPKey;
				}
				ilayouter = router.EdgeDistributionStrategy;
				if (ilayouter is OrthogonalSegmentDistributionStage)
				{
					((OrthogonalSegmentDistributionStage) ilayouter).AffectedEdgesDpKey = this.interEdgeDPKey;
				}
				DoLayoutImpl(graph);
				graph.RemoveDataProvider(this.interEdgeDPKey);
				if (oldInterEdges != null)
				{
					graph.AddDataProvider(this.interEdgeDPKey, oldInterEdges);
				}
			}
			/// <summary>
			/// Edges inside partitions get fixed port constraints built from their current ports so
			/// the router keeps them, while inter-edges keep any constraints given by the caller.
			/// </summary>
			private void  RouteInterEdgesAndRestoreClusters(LayoutGraph graph, IDataAccessor interEdgeDP)
			{
				//save original data providers
				IDataAccessor tportMap = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
				IDataAccessor sportMap = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
				IEdgeMap newsportMap = graph.CreateEdgeMap();
				IEdgeMap newtportMap = graph.CreateEdgeMap();
				PortConstraintFactory pp = new PortConstraintFactory();
				IEdgeCursor edges = graph.CreateEdgeCursor();
				while (edges.Ok)
				{
					Edge e = edges.Edge;
					bool isInterEdge = interEdgeDP.GetBool(e);
					object sport = (sportMap != null) ? sportMap.Get(e) : null;
					if (sport != null)
					{
						newsportMap.Set(e, sport);
					}
					else if (!isInterEdge)
					{
						newsportMap.Set(e, pp.CreatePortConstraint(graph, e, true, false));
					}
					object tport = (tportMap != null) ? tportMap.Get(e) : null;
					if (tport != null)
					{
						newtportMap.Set(e, tport);
					}
					else if (!isInterEdge)
					{
						newtportMap.Set(e, pp.CreatePortConstraint(graph, e, false, false));
					}
					edges.Next();
				}
				
				//finally, do the actual layout
				graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, newsportMap);
				graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, newtportMap);
				
				DoLayoutImpl(graph);
				
				graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
				graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
				graph.DisposeEdgeMap(newtportMap);
				graph.DisposeEdgeMap(newsportMap);
				
				// The caller's port constraint providers are registered again once the temporary
				// maps are removed.
				if (sportMap != null)
				{
					graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sportMap);
				}
				if (tportMap != null)
				{
					graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, tportMap);
				}
			}
			
			/// <summary>
			/// Frames the graph bounds with dummy nodes that hold the routes in a band whose size
			/// follows Margin, then removes them.
			/// </summary>
			private void  DoLayoutImpl(LayoutGraph graph)
			{
				Rectangle clusterRect = graph.GetBoundingBox();
				double width = clusterRect.width;
				double height = clusterRect.height;
				
				//avoid division by zero for zero-height rectangles
				double ratio = (height == 0)?1:(width / height);
				double dist;
				double distance;
				//calculate the dimensions of a rectangle around the bounding box
				//with the same height/width ratio as the cluster bounds
				if (ratio > 1)
				{
					distance = height * this.margin;
					double outerHeight = 2 * distance + height;
					dist = (outerHeight * ratio - width) / 2.0;
				}
				else
				{
					dist = width * this.margin;
					double outerWidth = 2 * dist + width;
					distance = (outerWidth / ratio - height) / 2.0;
				}
				
				// This local hides the Margin field and sets the 10-unit thickness of each dummy
				// bar.
				double margin = 10;
				Node north = null;
				Node west = null;
				Node south = null;
				Node east = null;
				// A negative distance means the vertical gap would be negative, so no top and
				// bottom bars are created; a negative dist likewise skips the side bars.
				if (distance >= 0)
				{
					// The horizontal bars span the bounds plus both side gaps plus the bar
					// thickness, so the four bars close the frame at its corners.
					double dist_ = System.Math.Max(dist, 0);
					//create dummy nodes above and below the cluster bounds
					north = graph.CreateNode();
					graph.SetSize(north, (width) + (2 * dist_) + 2 * margin, (margin));
					graph.SetTopLeft(north, clusterRect.x - dist_ - margin, clusterRect.y - distance - margin);
					
					south = graph.CreateNode();
					graph.SetSize(south, (width) + (2 * dist_) + 2 * margin, margin);
					graph.SetTopLeft(south, clusterRect.x - dist_ - margin, clusterRect.y + height + distance);
				}
				if (dist >= 0)
				{
					double distance_ = System.Math.Max(distance, 0);
					//create dummy nodes left and right of the cluster bounds
					west = graph.CreateNode();
					graph.SetSize(west, margin, height + 2 * distance_);
					graph.SetTopLeft(west, clusterRect.x - dist - margin, clusterRect.y - distance_);
					
					east = graph.CreateNode();
					graph.SetSize(east, margin, height + 2 * distance_);
					graph.SetTopLeft(east, clusterRect.x + width + dist, clusterRect.y - distance_);
				}
				// The dummies are created and removed inside this method, so the graph has the
				// same nodes before and after routing.
				router.PerformLayout(graph);
				//remove the dummies when the routing is done
				if (east != null)
				{
					graph.RemoveNode(east);
				}
				if (west != null)
				{
					graph.RemoveNode(west);
				}
				if (south != null)
				{
					graph.RemoveNode(south);
				}
				if (north != null)
				{
					graph.RemoveNode(north);
				}
			}
		}

		/// <summary>
		/// Inter-edge router that uses an <see cref="OrthogonalEdgeRouter2" /> to route the
		/// inter-edges as selected edges.
		/// </summary>
		public class SelectedEdgesInterEdgeRouter:IInterEdgeRouter
		{
			internal OrthogonalEdgeRouter2 orthogonalRouter;

			public SelectedEdgesInterEdgeRouter()
			{
				this.orthogonalRouter = new OrthogonalEdgeRouter2();
				// With zero crossing cost the router does not route around edges to avoid
				// crossings.
				this.orthogonalRouter.CrossingCost = 0;
			}

			public virtual object SelectedEdgesDpKey
			{
				get
				{
					return this.orthogonalRouter.SelectedEdgesDpKey;
				}
				set
				{
					this.orthogonalRouter.SelectedEdgesDpKey = value;
				}
			}

			public virtual void  RouteInterEdges(LayoutGraph graph, IDataAccessor clusterIDDP, IDataAccessor interEdgeDP)
			{
				object selectedEdgesKey = SelectedEdgesDpKey;
				// The inter-edge map stands in for any selected-edges provider the caller has
				// registered under this key, and that provider is registered again after routing.
				IDataAccessor oldSelectedEdges = graph.GetDataProvider(selectedEdgesKey);
				graph.AddDataProvider(selectedEdgesKey, interEdgeDP);
				this.orthogonalRouter.SelectedEdgesDpKey = selectedEdgesKey;
				this.orthogonalRouter.Scope = RoutingScope.RouteSelectedEdges;
				this.orthogonalRouter.PerformLayout(graph);
				graph.RemoveDataProvider(selectedEdgesKey);
				if (oldSelectedEdges != null)
				{
					graph.AddDataProvider(selectedEdgesKey, oldSelectedEdges);
				}
			}

			public virtual OrthogonalEdgeRouter2 OrthogonalRouter
			{
				get
				{
					return this.orthogonalRouter;
				}
				set
				{
					this.orthogonalRouter = value;
				}
			}
		}
		
		/// <summary> 
		/// Partition finder that uses a clustering algorithm
		/// to create clusters.
		/// </summary>
		public class PartitionCountFinder:IPartitionFinder
		{
			internal int minimumPartitionCount;

			public virtual void  FindPartitions(LayoutGraph graph, INodeMap clusterIDMap)
			{
				// Every connected component beyond the first raises the maximum by one, so the
				// count can reach the number of components.
				int additional = ConnectivityAlgorithms.ConnectedComponents(graph).Length;
				int efCount = maximumPartitionCount;
				if (additional > 1)
				{
					efCount += additional - 1;
					// If that sum overflows to zero or below, the configured maximum is used
					// unchanged.
					if (efCount <= 0)
					{
						efCount = maximumPartitionCount;
					}
				}
				// The minimum is capped at the node count, so small graphs never ask for more
				// partitions than they have nodes.
				Clustering.PartitionGraphByCount(graph, clusterIDMap, false, System.Math.Min(minimumPartitionCount, graph.N), efCount, null);
			}
			/// <summary>Gets or sets the maximum number of regions the graph should be divided.</summary>
			public virtual int MaximumPartitionCount
			{
				get
				{
					return maximumPartitionCount;
				}
				
				set
				{
					maximumPartitionCount = value;
				}
				
			}

			/// <summary>Gets or sets the minimum number of regions the graph should be divided.</summary>
			public virtual int MinimumPartitionCount
			{
				get
				{
					return minimumPartitionCount;
				}
				set
				{
					this.minimumPartitionCount = value;
				}
			}
			/// <summary>
			/// By default the maximum is unbounded; the minimum starts at zero.
			/// </summary>
			internal int maximumPartitionCount = System.Int32.MaxValue;

			public PartitionCountFinder()
			{
			}
		}
		
		/// <summary> 
		/// Partition placer that packs the partitions with a <see cref="ComponentLayouter" />
		/// while the inter-edges are hidden.
		/// </summary>
		public class PackedPartitionPlacer:IPartitionPlacer
		{
			internal ComponentLayouter rectanglePacker;
			
			public PackedPartitionPlacer()
			{
				this.rectanglePacker = new ComponentLayouter();
				this.rectanglePacker.Style = PackingStyle.PackedCompactRectangle;
			}
			public virtual void  PlacePartitions(LayoutGraph graph, IDataAccessor clusterIDDP, IDataAccessor interEdgeDP)
			{
				GraphHider hider = new GraphHider(graph);
				// Hiding inter-edges leaves each partition as a separate component, which the
				// packer then arranges as one rectangle.
				hider.HideEdges(new EdgeList(graph.CreateEdgeCursor(), interEdgeDP));
				
				rectanglePacker.PerformLayout(graph);
				
				hider.UnhideAll();
			}
			public virtual ComponentLayouter RectanglePacker
			{
				get
				{
					return this.rectanglePacker;
				}
				set
				{
					this.rectanglePacker = value;
				}
			}
		}
		
		/// <summary>
		/// Use this interface to define a strategy to layout the edges that connect distinct partitions
		/// of a graph. Note that the edge map will indicate which edge is considered an inter edge.
		/// </summary>
		public interface IInterEdgeRouter
		{
			void  RouteInterEdges(LayoutGraph graph, IDataAccessor partitionIDDP, IDataAccessor interEdgeDP);
		}
		
		/// <summary>Use this interface to define a strategy to layout the partitions (clusters) determined
		/// by a partition finder and separate them from each other.
		/// </summary>
		public interface IPartitionPlacer
		{
			void  PlacePartitions(LayoutGraph graph, IDataAccessor partitionIDDP, IDataAccessor interEdgeDP);
		}
		
		/// <summary>
		/// Use this interface to define a strategy to find partitions within the input graph and tag
		/// the nodes of the graph accordingly using the partitionIDMap. This map will
		/// have type Integer and should hold for each node an integer value which corresponds to the
		/// partition (cluster) the node is considered to belong to.
		/// </summary>
		public interface IPartitionFinder
		{
			void  FindPartitions(LayoutGraph graph, INodeMap partitionIDMap);
		}
	}
}
