/*
 * Enumerates three port placements as sbyte values: center, side and single side.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum PortPlacement:sbyte{
		Center=0,
		Side=1,
		SingleSide=2
	}

}
