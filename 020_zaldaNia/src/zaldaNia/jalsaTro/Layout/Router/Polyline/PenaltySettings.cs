namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
		/// <summary>
		/// Helper object that holds all penalties that can occur during a search process.
		/// </summary>
		public class PenaltySettings
		{

			/// <summary>
			/// Default weights; the setters fall back to these whenever they are given a negative
			/// value.
			/// </summary>
			private static readonly int DEFAULT_BEND_PENALTY = 3;
			private static readonly int DEFAULT_EDGE_CROSSING_PENALTY = 1;
			private static readonly int DEFAULT_NODE_CROSSING_PENALTY = 30;
			private static readonly int DEFAULT_GROUPNODE_CROSSING_PENALTY = 20;
			private static readonly int DEFAULT_NODELABEL_CROSSING_PENALTY = 13;
			private static readonly int DEFAULT_EDGELABEL_CROSSING_PENALTY = 13;
			private static readonly int DEFAULT_MIN_NODE_TO_EDGE_DISTANCE_PENALTY = 7;
			private static readonly int DEFAULT_MIN_GROUPNODE_TO_EDGE_DISTANCE_PENALTY = 7;
			private static readonly int DEFAULT_MIN_EDGE_TO_EDGE_DISTANCE_PENALTY = 5;
			private static readonly int DEFAULT_MIN_NODE_CORNER_DISTANCE_PENALTY = 6;
			private static readonly int DEFAULT_MIN_FIRST_LAST_SEGMENT_LENGTH_PENALTY = 8;
			private static readonly int DEFAULT_BENDS_IN_NODE_TO_EDGE_DISTANCE_PENALTY = 6;
			private static readonly int DEFAULT_MONOTONY_VIOLATION_PENALTY = 14;
			private static readonly int DEFAULT_PARTGRIDCELL_REENTRANCE_PENALTY = 7;
			private static readonly int DEFAULT_PORT_VIOLATION_PENALTY = 115;
			private static readonly int DEFAULT_INVALID_EDGE_GROUPING_PENALTY = 25;

			private int bendPenalty = DEFAULT_BEND_PENALTY;
			private int edgeCrossingPenalty = DEFAULT_EDGE_CROSSING_PENALTY;
			private int nodeCrossingPenalty = DEFAULT_NODE_CROSSING_PENALTY;
			private int groupNodeCrossingPenalty = DEFAULT_GROUPNODE_CROSSING_PENALTY;
			private int nodeLabelCrossingPenalty = DEFAULT_NODELABEL_CROSSING_PENALTY;
			private int edgeLabelCrossingPenalty = DEFAULT_EDGELABEL_CROSSING_PENALTY;
			private int minimalNodeToEdgeDistancePenalty = DEFAULT_MIN_NODE_TO_EDGE_DISTANCE_PENALTY;
			private int minimalGroupNodeToEdgeDistancePenalty = DEFAULT_MIN_GROUPNODE_TO_EDGE_DISTANCE_PENALTY;
			private int minimalEdgeToEdgeDistancePenalty = DEFAULT_MIN_EDGE_TO_EDGE_DISTANCE_PENALTY;
			private int minimalNodeCornerDistancePenalty = DEFAULT_MIN_NODE_CORNER_DISTANCE_PENALTY;
			private int minimalFirstLastSegmentLengthPenalty = DEFAULT_MIN_FIRST_LAST_SEGMENT_LENGTH_PENALTY;
			private int bendsInNodeToEdgeDistancePenalty = DEFAULT_BENDS_IN_NODE_TO_EDGE_DISTANCE_PENALTY;
			private int monotonyViolationPenalty = DEFAULT_MONOTONY_VIOLATION_PENALTY;
			private int partitionGridCellReentrancePenalty = DEFAULT_PARTGRIDCELL_REENTRANCE_PENALTY;
			private int portViolationPenalty = DEFAULT_PORT_VIOLATION_PENALTY;
			private int invalidEdgeGroupingPenalty = DEFAULT_INVALID_EDGE_GROUPING_PENALTY;


			protected internal PenaltySettings()
			{
			}

			/// <summary>
			/// Specifies the penalty (³ 0) that is charged for each bend. The higher the
			/// penalty the fewer bends will be produced.
			/// </summary>
			/// <value>The new bend penalty</value>
			public virtual int BendPenalty
			{
				get
				{
					return this.bendPenalty;
				}
				set
				{
					// A negative input silently restores the default rather than throwing, so
					// every stored penalty is zero or greater. Zero is kept and turns this cost
					// off.
					this.bendPenalty = value < 0 ? DEFAULT_BEND_PENALTY : value;
					
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for the crossing of another edge.
			/// The higher the penalty the fewer the number of edge crossings.
			/// </summary>
			/// <value>The new edge crossing penalty</value>
			public virtual int EdgeCrossingPenalty
			{
				get
				{
					return this.edgeCrossingPenalty;
				}
				set
				{
					// Same rule: a negative input resets to the default of 1, and zero is
					// accepted.
					this.edgeCrossingPenalty = value < 0 ? DEFAULT_EDGE_CROSSING_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for the crossing of a node. The higher the
			/// penalty the fewer the number of node crossings.
			/// </summary>
			/// <value>The new node crossing penalty.</value>
			public virtual int NodeCrossingPenalty 
			{
				get
				{
					return this.nodeCrossingPenalty;
				}
				set
				{
					// The node crossing default of 30 is far above the bend default of 3, so by
					// default crossing a node costs as much as ten bends.
					this.nodeCrossingPenalty = value < 0 ? DEFAULT_NODE_CROSSING_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for the crossing of a group node.
			/// The higher the penalty the fewer the number of group node crossings.
			/// </summary>
			/// <value>The new group node crossing penalty</value>
			public virtual int GroupNodeCrossingPenalty
			{
				get
				{
					return this.groupNodeCrossingPenalty;
				}
				set
				{
					this.groupNodeCrossingPenalty = value < 0 ? DEFAULT_GROUPNODE_CROSSING_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for the crossing of a node label. The higher the
			/// penalty the fewer the number of node label crossings.
			/// </summary>
			/// <value>The new node label crossing penalty.</value>
			public virtual int NodeLabelCrossingPenalty
			{
				get
				{
					return this.nodeLabelCrossingPenalty;
				}
				set
				{
					this.nodeLabelCrossingPenalty = value < 0 ? DEFAULT_NODELABEL_CROSSING_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for the crossing of a edge label. The higher the
			/// penalty the fewer the number of edge label crossings.
			/// </summary>
			/// <value>The new edge label crossing penalty.</value>
			public virtual int EdgeLabelCrossingPenalty
			{
				get
				{
					return this.edgeLabelCrossingPenalty;
				}
				set
				{
					this.edgeLabelCrossingPenalty = value < 0 ? DEFAULT_EDGELABEL_CROSSING_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from a node.
			/// The higher the penalty the fewer the number of violations of the minimal distance between edge
			/// segments and nodes.
			/// </summary>
			/// <value>The new minimal node to edge distance penalty</value>
			public virtual int MinimalNodeToEdgeDistancePenalty 
			{
				get
				{
					return this.minimalNodeToEdgeDistancePenalty;
				}
				set
				{
					this.minimalNodeToEdgeDistancePenalty = value < 0 ? DEFAULT_MIN_NODE_TO_EDGE_DISTANCE_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from a group node.
			/// The higher the penalty the fewer the number of violations of the minimal distance between edge
			/// segments and group nodes.
			/// </summary>
			/// <value>The new minimal node to edge distance penalty</value>
			public virtual int MinimalGroupNodeToEdgeDistancePenalty
			{
				get
				{
					return this.minimalGroupNodeToEdgeDistancePenalty;
				}
				set
				{
					this.minimalGroupNodeToEdgeDistancePenalty = value < 0 ? DEFAULT_MIN_GROUPNODE_TO_EDGE_DISTANCE_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from another
			/// edge segment. The higher the penalty the fewer the number of violations of the minimal distance
			/// between edge segments.
			/// </summary>
			/// <value>The new minimal edge to edge distance penalty</value>
			public virtual int MinimalEdgeToEdgeDistancePenalty
			{
				get
				{
					return this.minimalEdgeToEdgeDistancePenalty;
				}
				set
				{
					this.minimalEdgeToEdgeDistancePenalty = value < 0 ? DEFAULT_MIN_EDGE_TO_EDGE_DISTANCE_PENALTY : value;
				}
			}


			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from the corner
			/// of a node. The higher the penalty the fewer the number of violations of the minimal distance
			/// between edge segments and the corners of nodes.
			/// </summary>
			/// <value>The new minimal node corner distance penalty</value>
			public virtual int MinimalNodeCornerDistancePenalty
			{
				get
				{
					return this.minimalNodeCornerDistancePenalty;
				}
				set
				{
					this.minimalNodeCornerDistancePenalty = value < 0 ? DEFAULT_MIN_NODE_CORNER_DISTANCE_PENALTY : value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from a bend
			/// in a node. The higher the penalty the fewer the number of violations of the minimal distance
			/// between edge segments and the bends in a node.
			/// </summary>
			/// <value>The new minimal first/last segment lenth penalty</value>
			public virtual int MinimalFirstLastSegmentLengthPenalty
			{
				get
				{
					return this.minimalFirstLastSegmentLengthPenalty;
				}
				set
				{
					this.minimalFirstLastSegmentLengthPenalty = value < 0 ? DEFAULT_MIN_FIRST_LAST_SEGMENT_LENGTH_PENALTY: value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if an edge segment violates the minimal distance from a bend
			/// in a node. The higher the penalty the fewer the number of violations of the minimal distance
			/// between edge segments and the bends in a node.
			/// </summary>
			/// <value>The new node to edge distance penalty</value>
			public virtual int BendsInNodeToEdgeDistancePenalty
			{
				get
				{
					return this.bendsInNodeToEdgeDistancePenalty;
				}
				set
				{
					this.bendsInNodeToEdgeDistancePenalty = value < 0 ? DEFAULT_BENDS_IN_NODE_TO_EDGE_DISTANCE_PENALTY: value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if monotony is violated.
			/// The higher the penalty the more emphasis is put on produce paths with
			/// few monotony violations.
			/// </summary>
			/// <value>The new monotony violation penalty</value>
			public virtual int MonotonyViolationPenalty
			{
				get
				{
					return this.monotonyViolationPenalty;
				}
				set
				{
					this.monotonyViolationPenalty = value < 0 ? DEFAULT_MONOTONY_VIOLATION_PENALTY: value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged if a edge is re-entering into the same partition grid cell.
			/// The higher the penalty the fewer the number of edges leaving and re-entering the same partition grid cell.
			/// </summary>
			/// <value>The new partition grid cell reentrance penalty</value>
			public virtual int PartitionGridCellReentrancePenalty
			{
				get
				{
					return this.partitionGridCellReentrancePenalty;
				}
				set
				{
					this.partitionGridCellReentrancePenalty = value < 0 ? DEFAULT_PARTGRIDCELL_REENTRANCE_PENALTY: value;
				}
			}

			/// <summary>
			/// Gets or sets the penalty (³ 0) that is charged for each segment that ends inside a node instead 
			/// of outside and vice versa. The higher the penalty the fewer the number of
			/// segments that go inside a node.
			/// </summary>
			/// <value>The new port violation penalty</value>
			public virtual int PortViolationPenalty
			{
				get
				{
					return this.portViolationPenalty;
				}
				set
				{
					// The port violation default of 115 is the largest default, so it outweighs
					// any other single default penalty.
					this.portViolationPenalty = value < 0 ? DEFAULT_PORT_VIOLATION_PENALTY: value;
				}
			}

			/// <summary>
			/// Gets or sets the invalid Edge grouping penalty (³ 0). Only affects edge bundling.
			/// </summary>
			public virtual int InvalidEdgeGroupingPenalty
			{
				get
				{
					return this.invalidEdgeGroupingPenalty;
				}
				set
				{
					// A negative input resets to the default of 25, as with the other setters.
					this.invalidEdgeGroupingPenalty = value < 0 ? DEFAULT_INVALID_EDGE_GROUPING_PENALTY : value;
				}
			}

			/// <summary>
			/// Copies the values through the getters into the fields, which skips the setters'
			/// negative check; this is fine because the stored values are already zero or greater.
			/// </summary>
			public virtual PenaltySettings Clone()
			{
				// Uses the virtual NewInstance so a subclass's Clone returns its own type, but
				// only these base fields are copied.
				PenaltySettings copy = NewInstance();
				copy.bendPenalty = BendPenalty;
				copy.edgeCrossingPenalty = EdgeCrossingPenalty;
				copy.nodeCrossingPenalty = NodeCrossingPenalty;
				copy.groupNodeCrossingPenalty = GroupNodeCrossingPenalty;
				copy.nodeLabelCrossingPenalty = NodeLabelCrossingPenalty;
				copy.edgeLabelCrossingPenalty = EdgeLabelCrossingPenalty;
				copy.minimalNodeToEdgeDistancePenalty = MinimalNodeToEdgeDistancePenalty;
				copy.minimalGroupNodeToEdgeDistancePenalty = MinimalGroupNodeToEdgeDistancePenalty;
				copy.minimalEdgeToEdgeDistancePenalty = MinimalEdgeToEdgeDistancePenalty;
				copy.minimalNodeCornerDistancePenalty = MinimalNodeCornerDistancePenalty;
				copy.minimalFirstLastSegmentLengthPenalty = MinimalFirstLastSegmentLengthPenalty;
				copy.bendsInNodeToEdgeDistancePenalty = BendsInNodeToEdgeDistancePenalty;
				copy.monotonyViolationPenalty = MonotonyViolationPenalty;
				copy.partitionGridCellReentrancePenalty = PartitionGridCellReentrancePenalty;
				copy.portViolationPenalty = PortViolationPenalty;
				copy.invalidEdgeGroupingPenalty = InvalidEdgeGroupingPenalty;
				return copy;
			}

			/// <summary>
			/// Override this in subclasses so that Clone produces an instance of the subclass.
			/// </summary>
			protected virtual PenaltySettings NewInstance()
			{
				return new PenaltySettings();
			}
		}
}
