/*
 * Lists incremental placement modes; None is -1, and no member has the value 2 or 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public enum IncrementalPlacementMode : sbyte {
				None = -1,
				LayerIncrementally = 0,
				SequenceIncrementally = 1,
				PlaceUsingExactCoordinates = 4,
				PlaceUsingExactSequenceCoordinates = 5,
				PlaceUsingExactLayerCoordinates = 6,
		}
}
