/*
 * Lists eight child alignments with implicit sbyte values 0 to 7; LeadingOffset is zero.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ChildAlignment : sbyte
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
