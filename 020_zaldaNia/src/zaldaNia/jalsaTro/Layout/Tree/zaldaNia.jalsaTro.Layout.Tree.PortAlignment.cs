/*
 * Eight sbyte-backed port alignments, from LeadingOffset at 0 through LeadingOnBus at 7.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortAlignment : sbyte
	{
		LeadingOffset,
		Leading,
		Center,
		Median,
		Trailing,
		TrailingOffset,
		TrailingOnBus,
		LeadingOnBus
	}
}
