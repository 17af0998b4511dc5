/*
 * Three sbyte root selection policies: DirectedRoot, CenterRoot and WeightedCenterRoot.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum RootSelectionPolicy : sbyte
	{
		DirectedRoot,
		CenterRoot,
		WeightedCenterRoot
	}
}
