/*
 * Four sbyte-backed grouping modes, from Single at 0 through Customized at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialGroupingMode : sbyte
	{
		Single,
		Connected,
		Clustering,
		Customized,
	}
}
