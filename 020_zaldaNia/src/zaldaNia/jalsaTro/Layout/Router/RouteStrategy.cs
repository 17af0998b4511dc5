/*
 * Four sbyte routing strategies, valued 0 to 3, from Adhoc to Balanced.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RouteStrategy : sbyte
	{
		Adhoc,
		Shortpath,
		Prefermiddle,
		Balanced
	}
}
