/*
 * Two anchor choices stored in an sbyte: Center is 1 and UpperLeft is 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum AnchorPosition : sbyte
	{
		Center = 1,
		UpperLeft
	}
}
