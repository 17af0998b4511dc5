/*
 * Enumerates two label placements: center and side.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum LabelPlacement:sbyte{
		Center=0,
		Side=1
	}

}
