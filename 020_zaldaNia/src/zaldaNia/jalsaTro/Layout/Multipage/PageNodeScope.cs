/*
 * Three sbyte scopes: Ignore at 0, OriginalNodesOnly at 1 and AllNodes at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum PageNodeScope : sbyte
	{
		Ignore = 0,
		OriginalNodesOnly = 1,
		AllNodes = 2,
	}
}
