/*
 * Node placement modes. None is -1, so the zero default is LayerIncrementally, and the numbering
 * skips 2 and 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Placement modes for node positioning.
	/// </summary>
	public enum PlacementStrategy : sbyte {
		None = -1,
        LayerIncrementally = 0,
        SequenceIncrementally = 1,
        PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
        PlaceUsingExactLayerCoordinates = 6
    }
}
