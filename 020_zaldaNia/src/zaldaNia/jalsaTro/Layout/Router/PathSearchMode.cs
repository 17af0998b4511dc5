/*
 * Four sbyte search modes, from Adhoc at 0 to Balanced at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum PathSearchMode : sbyte
	{
		Adhoc = 0,
		Shortpath = 1,
		Prefermiddle = 2,
		Balanced = 3,
	}
}
