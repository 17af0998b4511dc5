/*
 * Lists four path search modes with explicit sbyte values 0 to 3; Adhoc is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum PathSearchMode : sbyte
	{
		Adhoc = 0,
		Shortpath = 1,
		Prefermiddle = 2,
		Balanced = 3
	}
}
