/*
 * Enums for organic layout: which nodes may move, how edges are clipped, each node's status and
 * how start positions are set.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
		public enum OrganicMoveScope : sbyte {
				All = 0,
				MainlySelection = 1,
				OnlySelection = 2,
		}
		
		public enum EdgeClippingMode : sbyte {
				IntersectionBox = 0,
				NodeCenter = 1,
				LessMovement = 2,
		}
		
		public enum OrganicNodeStatus : sbyte {
				Layout = 0,
				Fixed = 1,
				Ignore = 2,
		}
		
		public enum OrganicStartPositioning : sbyte {
				Random = 0,
				Zero = 1,
				AsIs = 2,
		}
}
