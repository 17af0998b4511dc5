/*
 * Each Left value is its Right counterpart plus one, for example AddLeftTopAligned 19 and
 * AddRightTopAligned 18.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public enum PlacementOption : sbyte {
				AddBelow = 0,
				AddAbove = 1,
				AddRightTopAligned = 18,
				AddRightBottomAligned = 34,
				AddRightCenterAligned = 66,
				AddLeftTopAligned = 19,
				AddLeftBottomAligned = 35,
				AddLeftCenterAligned = 67,
		}
}
