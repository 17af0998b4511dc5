/*
 * Declares the enums and extension points of tree layout: edge and connector styles, leaf
 * stacking, root placement, port alignment and assignment, compactness, and sides and directions.
 * An ISubtreePlacer places a subtree from node and subtree shape providers and a parent connector
 * side, routes connectors, and creates an ITreeLayoutConfiguration, which has Configure and
 * Execute calls.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree {
		/// <summary>
		/// Values start at 1, so default(TreeEdgeStyle), which is 0, names no member.
		/// </summary>
		public enum TreeEdgeStyle : sbyte {
				Fork = 1,
				ForkAtRoot = 2,
				Straight = 3,
				PolyLine = 4,
		}
		
		public enum LeafStackingMode : sbyte {
				LeavesStacked = 0,
				LeavesStackedLeft = 1,
				LeavesStackedRight = 2,
				LeavesStackedLeftAndRight = 3,
				AllLeavesOnSameLayer = 4,
				SiblingsOnSameLayer = 5,
		}
		
		/// <summary>
		/// Justify's value 3 equals Leading (1) plus Trailing (2).
		/// </summary>
		public enum LabelAlignment : sbyte {
				Leading = 1,
				Centered = 4,
				Justify = 3,
				Trailing = 2,
		}
		
		/// <summary>
		/// The values are distinct powers of two, so sides combine by bitwise OR; for example,
		/// North | West is 9.
		/// </summary>
		public enum SideFlags : sbyte {
				North = 1,
				East = 2,
				South = 4,
				West = 8,
		}
		
		public enum RootEdgeRouting : int {
				Plain = 0,
				Orthogonal = 1,
		}
		
		public enum ChildEdgeRouting : int {
				Plain = 0,
				Orthogonal = 1,
		}
		
		public enum ConnectorDirection : sbyte {
				VerticalToLeft = 1,
				VerticalToRight = 3,
				HorizontalUpward = 2,
				HorizontalDownward = 0,
		}
		
		public enum RootPlacementMode : sbyte {
				DirectedRoot = 0,
				CenterRoot = 1,
				WeightedCenterRoot = 2,
		}
		
		/// <summary>
		/// Sides run clockwise from North 0, and the opposite side is (d + 2) % 4; for example,
		/// East 1 gives West 3.
		/// </summary>
		public enum CompassDirection : int {
				North = 0,
				East = 1,
				South = 2,
				West = 3,
		}
		
		public enum PortAlignment : sbyte {
				LeadingOffset = 0,
				Leading = 1,
				Center = 2,
				Median = 3,
				Trailing = 4,
				TrailingOffset = 5,
				TrailingOnBus = 6,
				LeadingOnBus = 7,
		}
		
		public interface ITreeLayoutConfiguration {
				
				void Configure(INodeMap nodePlacerDataProvider, INodeMap portAssignmentDataProvider, INodeMap childComparatorProvider);
				
				void Execute();
		}
		
		public interface IRootSelector {
				
				void SelectRoot(IGraph graph, Node node);
		}
		
		public interface ISubtreePlacer {
				
				void RouteConnectors(Node localRoot, INodeMap connectorMap);
				
				SubtreeLayouter.SubtreePlacement PlaceSubtree(IDataProvider nodeShapeProvider, IDataProvider subtreeShapeProvider, IGraph graph, Node localRoot, ParentConnectorSide parentConnectorDirection);
				
				ITreeLayoutConfiguration CreateConfiguration(SubtreeLayouter layouter, IGraph graph, Node currentRoot);
		}
		
		public enum PortAssignmentMode : sbyte {
				PortConstraint = 1,
				DistributedNorth = 2,
				DistributedSouth = 3,
				DistributedEast = 4,
				DistributedWest = 5,
				None = 0,
		}
		
		public enum TreeCompactness : sbyte {
				Compact = 0,
				Symmetric = 1,
		}
		
		public interface IOrderedSubtreePlacer : ISubtreePlacer {
				
				System.Collections.IComparer CreateChildComparer();
		}
		
		/// <summary>
		/// North through West use the same numbers as CompassDirection; None (-2) and Any (-1) have
		/// no compass counterpart.
		/// </summary>
		public enum ParentConnectorSide : sbyte {
				None = -2,
				Any = -1,
				North = 0,
				East = 1,
				South = 2,
				West = 3,
		}
}
