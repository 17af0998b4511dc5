/*
 * Enums that configure partial layout: routing style, selection mode, flow direction and ordering.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
		public enum PartialLayoutStyle : sbyte {
				Orthogonal = 0,
				Straightline = 1,
				Automatic = 2,
				Organic = 3,
				Octilinear = 4,
		}
		
		public enum PartialSelectionMode : sbyte {
				Single = 0,
				Connected = 1,
				Clustering = 2,
				Customized = 3,
		}
		
		/// <summary>
		/// Opposite directions differ by 2 (TopToBottom 0 and BottomToTop 2); None is -1, and no
		/// member has the value 4.
		/// </summary>
		public enum PartialFlowDirection : sbyte {
				TopToBottom = 0,
				BottomToTop = 2,
				LeftToRight = 1,
				RightToLeft = 3,
				AutoDetect = 5,
				None = -1,
		}
		
		public enum PartialOrdering : sbyte {
				Barycenter = 2,
				FromSketch = 3,
		}
}
