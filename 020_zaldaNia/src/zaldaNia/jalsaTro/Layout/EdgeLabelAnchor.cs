/*
 * Five anchor points stored in an sbyte, from Center 0 through Right 4.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum EdgeLabelAnchor : sbyte
	{
		Center,
		Tail,
		Head,
		Left,
		Right
	}
}
