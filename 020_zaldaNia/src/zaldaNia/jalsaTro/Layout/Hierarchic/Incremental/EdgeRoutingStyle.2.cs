/*
 * Names the three edge routing styles, stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		[System.Flags]
		public enum EdgeRoutingStyle : sbyte {
				Orthogonal = 0,
				Octilinear = 1,
				Polyline = 2,
		}
}
