/*
 * Four sbyte-backed strategies, from Adhoc at 0 through Balanced at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RouterStrategy : sbyte
	{
		Adhoc,
		Shortpath,
		Prefermiddle,
		Balanced		
	}
}
