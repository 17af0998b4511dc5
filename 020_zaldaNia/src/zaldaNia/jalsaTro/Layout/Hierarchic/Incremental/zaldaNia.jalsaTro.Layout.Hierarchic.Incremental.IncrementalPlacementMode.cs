/*
 * Explicit sbyte codes: None is -1, the incremental modes 0 and 1, and the exact-coordinate modes
 * 4 to 6.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum IncrementalPlacementMode : sbyte
	{
		None = -1,
		LayerIncrementally = 0,
		SequenceIncrementally = 1,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
		PlaceUsingExactLayerCoordinates = 6,
	}
}
