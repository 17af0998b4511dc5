/*
 * Four sbyte-backed strategies, numbered 0 to 3; Adhoc holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
	public enum PathStrategy : sbyte {
		Adhoc = 0,
		Shortpath = 1,
		Prefermiddle = 2,
		Balanced = 3
	}
}
