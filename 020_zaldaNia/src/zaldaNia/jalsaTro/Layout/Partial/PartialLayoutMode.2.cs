/*
 * Four sbyte modes, from Single at 0 to Customized at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialLayoutMode : sbyte
	{
		Single = 0,
		Connected = 1,
		Clustering = 2,
		Customized = 3,
	}
}
