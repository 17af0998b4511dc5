/*
 * Three sbyte-backed root choices, from DirectedRoot at 0 through WeightedCenterRoot at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum RootSelectionMode : sbyte
	{
		DirectedRoot,
		CenterRoot,
		WeightedCenterRoot,
	}
}
