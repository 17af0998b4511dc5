/*
 * Placement modes stored as signed bytes: None is -1, and the numbering skips 2 and 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum PlacementMode : sbyte
	{
		None = -1,
		LayerIncrementally = 0,
		SequenceIncrementally = 1,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
		PlaceUsingExactLayerCoordinates = 6,
	}
}
