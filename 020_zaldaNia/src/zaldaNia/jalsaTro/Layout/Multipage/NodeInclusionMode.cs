/*
 * Three sbyte modes, valued 0 to 2: Ignore, OriginalNodesOnly and AllNodes.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum NodeInclusionMode : sbyte
	{
		Ignore,
		OriginalNodesOnly,
		AllNodes
	}
}
