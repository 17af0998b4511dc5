/*
 * Lists three multipage edge modes with explicit sbyte values 0 to 2.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum MultipageEdgeMode : sbyte
	{
		Ignore = 0,
		OriginalNodesOnly = 1,
		AllNodes = 2
	}
}
