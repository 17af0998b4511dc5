/*
 * Eight sbyte modes numbered 0 to 7, with the two bus modes last.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortAlignmentMode : sbyte
	{
		LeadingOffset = 0,
		Leading = 1,
		Center = 2,
		Median = 3,
		Trailing = 4,
		TrailingOffset = 5,
		TrailingOnBus = 6,
		LeadingOnBus = 7,
	}
}
