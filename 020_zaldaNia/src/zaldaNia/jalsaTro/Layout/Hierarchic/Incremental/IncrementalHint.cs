/*
 * sbyte hint values: None is -1, and the numbers 2 and 3 are not used.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum IncrementalHint : sbyte
	{
		None = -1,
		LayerIncrementally = 0,
		SequenceIncrementally = 1,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
		PlaceUsingExactLayerCoordinates = 6,
	}
}
