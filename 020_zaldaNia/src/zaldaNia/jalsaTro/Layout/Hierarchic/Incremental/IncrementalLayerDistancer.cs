namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;
	using zaldaNia.jalsaTro.Algorithms;
	/// <summary>
	/// Calculates the minimum distance between two neighboring nodes of a layer
	/// by combining several distance calculators.
	/// </summary>
	/// <seealso cref="ISequenceCostProvider"/>
	public class IncrementalLayerDistancer : ISequenceCostProvider
	{
		#region Fields
		private NodeDistanceCalculator nodeDistanceCalculator;

		private LayerSpacingCalculator layerSpacingCalculator;

		private EdgeOrderingCalculator edgeOrderingCalculator;

		private SequenceConstraintCalculator sequenceConstraintCalculator;

		private bool optimizeSwimLaneDistances;

		private double node2NodeDistance = 30.0;

		private double node2EdgeDistance = 15.0;

		private double edge2EdgeDistance = 20.0;

		private bool useAdaptiveMinEdgeDistance = true;

		private static readonly double Sqrt2 = Math.Sqrt(2.0);

		#endregion

		/// <summary>
		/// Initialize a new IncrementalLayerDistancer.
		/// </summary>
		public IncrementalLayerDistancer()
		{
			nodeDistanceCalculator = new NodeDistanceCalculator();
			layerSpacingCalculator = new LayerSpacingCalculator();
			edgeOrderingCalculator = new EdgeOrderingCalculator();
			sequenceConstraintCalculator = new SequenceConstraintCalculator();
		}

		/// <summary>
		/// Initializes the underlying calculators for the specified graph.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="layers">the layers</param>
		/// <param name="ldp">the node's layer information</param>
		public virtual void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			// The distances are copied into the calculator on each call, so changes to the
			// properties after Initialize have no effect until the next Initialize.
			this.nodeDistanceCalculator.Edge2EdgeDistance = Edge2EdgeDistance;
			this.nodeDistanceCalculator.Node2NodeDistance = Node2NodeDistance;
			this.nodeDistanceCalculator.Node2EdgeDistance = Node2EdgeDistance;
			this.nodeDistanceCalculator.Initialize(graph, layers, ldp);
			// The layer spacing calculator gets the larger of the edge-to-edge and node-to-edge
			// distances. With the defaults 20 and 15 that is 20.
			this.layerSpacingCalculator.SetMinimumDistance(System.Math.Max(Edge2EdgeDistance, Node2EdgeDistance));
			layerSpacingCalculator.Initialize(graph, layers, ldp);
			this.edgeOrderingCalculator.Initialize(graph, layers, ldp);
			this.sequenceConstraintCalculator.Initialize(graph, layers, ldp);
		}

		/// <summary>
		/// Releases the underlying calculators.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="layers">the result layers</param>
		/// <param name="ldp">the node's layer information</param>
		public virtual void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			this.nodeDistanceCalculator.Dispose(graph, layers, ldp);
			this.layerSpacingCalculator.Dispose(graph, layers, ldp);
			this.edgeOrderingCalculator.Dispose(graph, layers, ldp);
			this.sequenceConstraintCalculator.Dispose(graph, layers, ldp);
		}

		/// <summary> 
		/// Gets or sets whether the layer spacing calculator contributes
		/// to the distance between two nodes.
		/// </summary>
		public virtual bool UseAdaptiveMinEdgeDistance
		{
			get
			{
				return this.useAdaptiveMinEdgeDistance;
			}
			set
			{
				this.useAdaptiveMinEdgeDistance = value;
			}
		}

		/// <summary>
		/// Adds the extra gap that octilinear proxies need. A left proxy counts only when it sits
		/// before its associated node, and a right proxy only when it sits after it. That is the
		/// side where its diagonal segment lies between the two nodes.
		/// </summary>
		private double CalculateOctilinearDistance(LayoutGraph graph, ILayer layer, IItemDataProvider ldp, Node left, Node right)
		{
			// proxy nodes for vertical or backloop edges of the left and right node
			// because these vertical edges are routed with octilinear edge routing the 
			// distance depends on minimal octilinear segment length of these edges.
			double distance = 0.0;
			if (left != null)
			{
				INodeInfo leftInfo = ldp.GetNodeData(left);
				bool leftBackLoop = leftInfo.Type == NodeKind.SourceBackloopProxy || leftInfo.Type == NodeKind.TargetBackloopProxy;
				if (leftBackLoop || leftInfo.Type == NodeKind.SameLayerSideProxy || leftInfo.Type == NodeKind.SideProxy)
				{
					Node leftAssociatedNode = leftInfo.AssociatedNode;
					HierarchicIncrementalSettings leftSettings = ldp.GetEdgeData(leftInfo.AssociatedEdge).Layers;
					if (leftSettings != null && graph.GetCenterX(left) < graph.GetCenterX(leftAssociatedNode))
					{
						RoutingStyleSettings routing = leftSettings.RoutingSettings;
						if ((leftBackLoop && routing.BackloopRoutingStyle == RoutingStyle.Octilinear)
							|| (leftInfo.Type == NodeKind.SameLayerSideProxy && routing.SameLayerEdgeRoutingStyle == RoutingStyle.Octilinear)
							|| (leftInfo.Type == NodeKind.SideProxy && routing.DefaultEdgeRoutingStyle == RoutingStyle.Octilinear))
						{
							// A diagonal segment of length L spans L/√2 horizontally. For example,
							// L = 30 gives about 21.2. Back loops have a diagonal at both ends, so
							// they count twice, about 42.4.
							double leftSpan = leftSettings.MinOctilinearSegmentLength / Sqrt2;
							distance += leftBackLoop ? 2.0 * leftSpan : leftSpan;
						}
					}
				}
			}
			if (right != null)
			{
				INodeInfo rightInfo = ldp.GetNodeData(right);
				bool rightBackLoop = rightInfo.Type == NodeKind.SourceBackloopProxy || rightInfo.Type == NodeKind.TargetBackloopProxy;
				if (rightBackLoop || rightInfo.Type == NodeKind.SameLayerSideProxy || rightInfo.Type == NodeKind.SideProxy)
				{
					Node rightAssociatedNode = rightInfo.AssociatedNode;
					HierarchicIncrementalSettings rightSettings = ldp.GetEdgeData(rightInfo.AssociatedEdge).Layers;
					if (rightSettings != null && graph.GetCenterX(right) > graph.GetCenterX(rightAssociatedNode))
					{
						RoutingStyleSettings routing = rightSettings.RoutingSettings;
						if ((rightBackLoop && routing.BackloopRoutingStyle == RoutingStyle.Octilinear)
							|| (rightInfo.Type == NodeKind.SameLayerSideProxy && routing.SameLayerEdgeRoutingStyle == RoutingStyle.Octilinear)
							|| (rightInfo.Type == NodeKind.SideProxy && routing.DefaultEdgeRoutingStyle == RoutingStyle.Octilinear))
						{
							double rightSpan = rightSettings.MinOctilinearSegmentLength / Sqrt2;
							distance += rightBackLoop ? 2.0 * rightSpan : rightSpan;
						}
					}
				}
			}
			return distance;
		}

		/// <summary>
		/// This method determines the minimal horizontal distance between the both nodes.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="layer">The layer which contains both nodes.</param>
		/// <param name="ldp">Element representation provider.</param>
		/// <param name="left">The left node or <see langword="null"></see>.</param>
		/// <param name="right">The right node or <see langword="null"></see>.</param>
		public virtual double GetSwapCost(LayoutGraph graph, ILayer layer, IItemDataProvider ldp, Node left, Node right)
		{
			INodeInfo leftInfo = null;
			if (left != null)
			{
				leftInfo = ldp.GetNodeData(left);
			}
			INodeInfo rightInfo = null;
			if (right != null)
			{
				rightInfo = ldp.GetNodeData(right);
			}
			// When one side is empty and the other is a proxy for an edge at a group, only the
			// edge spacing applies and every other calculator is skipped.
			if (left == null || right == null)
			{
				if (left != null && leftInfo.Type == NodeKind.ProxyForEdgeAtGroup)
				{
					return this.Edge2EdgeDistance;
				}
				if (right != null && rightInfo.Type == NodeKind.ProxyForEdgeAtGroup)
				{
					return this.Edge2EdgeDistance;
				}
			}
			// Nodes in different computed lanes get no gap at all when this option is set. The
			// lane spacing is then left to the lanes.
			if (this.optimizeSwimLaneDistances && left != null && right != null)
			{
				LaneKey leftLane = leftInfo.Context;
				LaneKey rightLane = rightInfo.Context;
				if (leftLane != null && rightLane != null && leftLane.ComputedLaneIndex != rightLane.ComputedLaneIndex)
				{
					return 0.0;
				}
			}
			double distance = 0.0;
			if (this.useAdaptiveMinEdgeDistance)
			{
				distance = layerSpacingCalculator.GetSwapCost(graph, layer, ldp, left, right);
			}
			// An adaptive value larger than the edge spacing is discarded, so the node distance
			// calculator decides instead.
			if (distance > this.Edge2EdgeDistance)
			{
				distance = 0.0;
			}
			// Zero, a negative value and double.MaxValue all mean "no adaptive result" and fall
			// back to the node distance calculator.
			if (distance == double.MaxValue || distance <= 0.0)
			{
				distance = nodeDistanceCalculator.GetSwapCost(graph, layer, ldp, left, right);
			}
			// The edge ordering cost is added on top rather than compared. The Max keeps a
			// negative cost from shrinking the distance.
			distance = System.Math.Max(distance, distance + edgeOrderingCalculator.GetSwapCost(graph, layer, ldp, left, right));
			// Sequence constraints and swimlanes only raise the distance as a lower bound and
			// never add to it.
			distance = System.Math.Max(distance, sequenceConstraintCalculator.GetSwapCost(graph, layer, ldp, left, right));
			SwimLaneDistanceHelper swimLaneHelper = SwimLaneDistanceHelper.Get(graph);
			if (swimLaneHelper != null)
			{
				distance = System.Math.Max(distance, swimLaneHelper.GetMinimumDistance(graph, ldp, left, right));
			}
			double octilinearDistance = this.CalculateOctilinearDistance(graph, layer, ldp, left, right);
			// The octilinear extra is added last, so it also extends any distance a constraint
			// enforced. The Max ignores a negative sum.
			return System.Math.Max(distance, distance + octilinearDistance);
		}

		/// <summary>
		/// Gets or sets the minimum spacing between two nodes.
		/// </summary>
		public virtual double Node2NodeDistance
		{
			get
			{
				return node2NodeDistance;
			}
			set
			{
				node2NodeDistance = value;
			}
		}

		/// <summary> 
		/// Gets or sets the minimum horizontal spacing between relevant node borders and edges.
		/// </summary>
		public virtual double Node2EdgeDistance
		{
			get
			{
				return node2EdgeDistance;
			}
			set
			{
				node2EdgeDistance = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimal distance between two edges.
		/// </summary>
		public virtual double Edge2EdgeDistance
		{
			get
			{
				return edge2EdgeDistance;
			}
			set
			{
				edge2EdgeDistance = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the distance between two nodes that belong to
		/// different swimlanes is reduced to zero.
		/// </summary>
		public virtual bool OptimizeSwimLaneDistances
		{
			get
			{
				return this.optimizeSwimLaneDistances;
			}
			set
			{
				this.optimizeSwimLaneDistances = value;
			}
		}
	}
}
