/*
 * Placement modes with None at -1. The exact-coordinate values restart at 4, so no member has the
 * value 2 or 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum IncrementalPlacement : sbyte
	{
		None = -1,
		LayerIncrementally,
		SequenceIncrementally,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates,
		PlaceUsingExactLayerCoordinates
	}
}
