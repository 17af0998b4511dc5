/*
 * Values start at 1, so zero names no text alignment.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum TextAlignment : sbyte
	{
		Leading = 1, 
		Trailing = 2, 
		Justify = 3, 
		Centered = 4
	}
}
