/*
 * Label placement sides: center (0), side (1) or single side (2).
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum LabelPlacementSide: sbyte
	{
		Center = 0,
		Side = 1,
		SingleSide = 2
	}
}
