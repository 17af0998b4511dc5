/*
 * Enumerates neighbor directions; Both (3) equals Predecessor (1) plus Successor (2) as bits.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public enum NeighborDirection:sbyte{
		Predecessor=1,
		Successor=2,
		Both=3
	}

}
