/*
 * Three sbyte-backed scopes: Ignore 0, OriginalNodesOnly 1, AllNodes 2.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum PageNodeScope : sbyte
	{
		Ignore,
		OriginalNodesOnly,
		AllNodes
	}
}
