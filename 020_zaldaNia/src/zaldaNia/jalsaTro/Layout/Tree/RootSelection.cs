/*
 * Lists three root selection modes with explicit sbyte values 0 to 2; DirectedRoot is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum RootSelection : sbyte
	{
		DirectedRoot = 0,
		CenterRoot = 1,
		WeightedCenterRoot = 2
	}
}
