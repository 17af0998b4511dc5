/*
 * Holds a fixed set of shared hint instances, each created once from a placement mode and stored
 * in a static field. The mode is kept as an sbyte, and Type casts it back.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer
	{
		public sealed class HintEntry
		{
			internal readonly sbyte typeCode;

			/// <summary>
			/// Private, so code outside this class cannot create hints. It can only reuse the
			/// static instances below.
			/// </summary>
			private HintEntry(PlacementMode type)
			{
				// The cast to sbyte requires every PlacementMode value to lie within -128..127.
				this.typeCode = (sbyte) type;
			}

			/// <summary> The placement mode of the hint. </summary>
			public PlacementMode Type
			{
				get { return (PlacementMode) typeCode; }
			}

			/// <summary>
			/// None is the only instance visible outside the assembly. The other hints are
			/// internal.
			/// </summary>
			public static readonly HintEntry None = new HintEntry(PlacementMode.None);

			internal static readonly HintEntry LayerIncrementallyHint = new HintEntry(PlacementMode.LayerIncrementally);

			internal static readonly HintEntry SequenceIncrementallyHint = new HintEntry(PlacementMode.SequenceIncrementally);

			internal static readonly HintEntry PlaceExactCoordinatesHint = new HintEntry(PlacementMode.PlaceUsingExactCoordinates);

			internal static readonly HintEntry PlaceExactLayerCoordinatesHint = new HintEntry(PlacementMode.PlaceUsingExactLayerCoordinates);

			internal static readonly HintEntry PlaceExactSequenceCoordinatesHint = new HintEntry(PlacementMode.PlaceUsingExactSequenceCoordinates);
		}
	}
}
