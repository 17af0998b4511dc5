/*
 * Chooses Center (0), Side (1) or SingleSide (2), stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum LabelSideMode : sbyte
	{
		Center,
		Side,
		SingleSide
	}
}
