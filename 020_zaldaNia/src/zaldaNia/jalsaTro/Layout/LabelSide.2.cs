/*
 * Chooses Center (0) or Side (1), stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum LabelSide : sbyte
	{
		Center,
		Side
	}
}
