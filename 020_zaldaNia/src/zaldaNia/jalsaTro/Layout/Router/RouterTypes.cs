/*
 * Enums for the router: strategy, which edges to route, orientation and axis.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
		public enum RouterStrategy : sbyte {
				Adhoc = 0,
				Shortpath = 1,
				Prefermiddle = 2,
				Balanced = 3,
		}
		
		public enum RouterEdgeScope : sbyte {
				RouteAllEdges = 0,
				RouteSelectedEdges = 2,
				RouteEdgesAtSelectedNodes = 4,
		}
		
		public enum RouterOrientation : sbyte {
				None = 0,
				Vertical = 1,
				Horizontal = 2,
				Both = 3,
		}
		
		/// <summary>
		/// Numbering differs from RouterOrientation (Vertical is 0 here and 1 there), so converting
		/// between the two needs an explicit mapping rather than a cast.
		/// </summary>
		public enum RouterAxis : sbyte {
				Vertical = 0,
				Horizontal = 1,
		}
}
