using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Default drawing distance calculator that combines several inner distance calculators.
	/// </summary>
	public class LayerDistanceCalculator : IDrawingDistanceCalculator
	{

		private rstkiccpsdefficokrammicaghgedemrso casdFactory;
		private PortDistanceCalculator sameLayerFactory;
		private AdjacencyDistanceCalculator sizeFactory;
		private ComponentDistanceCalculator layerAssignmentsXConstraintFactory;

		/// <summary>
		/// Whether or not the same layer distance is taken into account.
		/// </summary>
		private bool useAdaptiveMinEdgeDistance = true;

		private double node2NodeDistance = 30.0;
		private double node2EdgeDistance = 15.0;
		private double edge2EdgeDistance = 20.0;
		private bool optimizeSwimLaneDistances;

		/// <summary>
		/// Constructs an instance with default distances.
		/// </summary>
		public LayerDistanceCalculator() : base()
		{
			casdFactory = new rstkiccpsdefficokrammicaghgedemrso();
			sameLayerFactory = new PortDistanceCalculator();
			sizeFactory = new AdjacencyDistanceCalculator();
			layerAssignmentsXConstraintFactory = new ComponentDistanceCalculator();
		}

		/// <summary>
		/// Initializes the internal distance calculators.
		/// </summary>
		public virtual void Initialize(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp)
		{
			// Distances are copied at every initialization, so setter changes made after
			// construction take effect on the next layout run.
			this.casdFactory.Edge2EdgeDistance = Edge2EdgeDistance;
			this.casdFactory.Node2NodeDistance = Node2NodeDistance;
			this.casdFactory.Node2EdgeDistance = Node2EdgeDistance;
			casdFactory.Initialize(graph, layers, ldp);
			// The port calculator gets the larger of the edge-to-edge and node-to-edge distances;
			// with the defaults 20 and 15 it receives 20.
			sameLayerFactory.a(System.Math.Max(Edge2EdgeDistance, Node2EdgeDistance));
			sameLayerFactory.Initialize(graph, layers, ldp);
			sizeFactory.Initialize(graph, layers, ldp);
			layerAssignmentsXConstraintFactory.Initialize(graph, layers, ldp);
		}

		/// <summary>
		/// Disposes the internal distance calculators.
		/// </summary>
		/// <param name="graph">The graph for which the calculator was initialized.</param>
		/// <param name="layers">The layers of the graph.</param>
		public virtual void Dispose(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp)
		{
			casdFactory.Dispose(graph, layers, ldp);
			sameLayerFactory.Dispose(graph, layers, ldp);
			sizeFactory.Dispose(graph, layers, ldp);
			layerAssignmentsXConstraintFactory.Dispose(graph, layers, ldp);
		}

		/// <summary>
		/// Gets or sets whether or not the same layer distance is taken into account.
		/// </summary>
		/// <returns>whether or not to use an adaptive min edge distance computation.</returns>
		public virtual bool UseAdaptiveMinEdgeDistance
		{
			get
			{
				return useAdaptiveMinEdgeDistance;
			}
			set
			{
				this.useAdaptiveMinEdgeDistance = value;
			}
		}

		/// <summary>
		/// Calculates the minimum horizontal distance between the two subsequent nodes
		/// left and right on the given layer.
		/// </summary>
		/// <returns>
		/// The minimum distance between left and right.
		/// </returns>
		public virtual double CalculateDistance(LayoutGraph graph, ILayerItem layer, IIncrementalItemInfoProvider ldp, zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right)
		{
			// A missing neighbour means the item sits at a layer end; only an edge-at-group proxy
			// then gets a fixed edge-to-edge gap, other cases fall through to the normal
			// computation.
			if ((left == null) || (right == null))
			{
				if ((left != null) && (ldp.gthatgmmfst(left).Type == NodeDummyType.ProxyForEdgeAtGroup))
				{
					return Edge2EdgeDistance;
				}
				if ((right != null) && (ldp.gthatgmmfst(right).Type == NodeDummyType.ProxyForEdgeAtGroup))
				{
					return Edge2EdgeDistance;
				}
			}
			// Both neighbours must exist here because their lane descriptors are compared.
			if (optimizeSwimLaneDistances && (left != null) && (right != null))
			{
				IGroupInfo leftInfo = ldp.gthatgmmfst(left);
				IGroupInfo rightInfo = ldp.gthatgmmfst(right);
				LaneDescriptor leftData = leftInfo.LaneDescriptor;
				LaneDescriptor rightData = rightInfo.LaneDescriptor;
				// if left or right or both are not on a swim lane use default min distance
				if ((leftData != null) && (rightData != null) && (leftData.ComputedLaneIndex != rightData.ComputedLaneIndex))
				{
					return 0.0;
				}
			}
			double result;
			if (useAdaptiveMinEdgeDistance)
			{
				result = sameLayerFactory.CalculateDistance(graph, layer, ldp, left, right);
			}
			else
			{
				result = 0.0d;
			}
			// A port-based gap larger than the edge-to-edge distance is discarded, so the
			// node-and-edge calculator below decides instead.
			if (result > Edge2EdgeDistance)
			{
				result = 0.0d;
			}
			// double.MaxValue or a non-positive value means no usable port-based gap, so the
			// general calculator supplies the base distance.
			if ((result == double.MaxValue) || (result <= 0.0d))
			{
				result = casdFactory.CalculateDistance(graph, layer, ldp, left, right);
			}
			// The adjacency term is added on top of the base rather than compared with it; the Max
			// keeps a negative term from shrinking the result. Example: base 20 and adjacency 5
			// give 25.
			result = System.Math.Max(result, result + sizeFactory.CalculateDistance(graph, layer, ldp, left, right));
			// Component and routing terms only raise the result, so the strictest requirement
			// wins.
			result = System.Math.Max(result, layerAssignmentsXConstraintFactory.CalculateDistance(graph, layer, ldp, left, right));
			RoutingAssigner assigner = RoutingAssigner.a((zaldaNia.jalsaTro.Algorithms.Graph)graph);
			if (assigner != null)
			{
				result = System.Math.Max(result, assigner.a(graph, ldp, left, right));
			}
			return result;
		}

		/// <summary>
		/// Gets or sets the minimum distance between two nodes.
		/// </summary>
		/// <value>
		/// the minimum distance between two nodes.
		/// </value>
		public virtual double Node2NodeDistance
		{
			get
			{
				return this.node2NodeDistance;
			}
			set
			{
				this.node2NodeDistance = value;
			}
		}
		/// <summary>
		/// Gets or sets the minimum distance between a node and an edge.
		/// </summary>
		/// <value>
		/// the minimum distance between a node and an edge.
		/// </value>
		public virtual double Node2EdgeDistance
		{
			get
			{
				return this.node2EdgeDistance;
			}
			set
			{
				this.node2EdgeDistance = value;
			}
		}
		/// <summary>
		/// Gets or sets the minimum distance between two edges.
		/// </summary>
		/// <value>
		/// the minimum distance between two edges.
		/// </value>
		public virtual double Edge2EdgeDistance
		{
			get
			{
				return this.edge2EdgeDistance;
			}
			set
			{
				this.edge2EdgeDistance = value;
			}
		}
		/// <summary>
		/// Gets or sets whether nodes that lie in different swim lanes are kept apart
		/// by no distance of their own.
		/// </summary>
		/// <value>
		/// whether to optimize per-swimlane distances.
		/// </value>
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
