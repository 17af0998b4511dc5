/*
 * None is -1, so the zero default is LayerIncrementally; the values 2 and 3 name no member.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public enum IncrementalMode : sbyte {
		None = -1,
		LayerIncrementally = 0,
		SequenceIncrementally = 1,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
		PlaceUsingExactLayerCoordinates = 6
	}
}
