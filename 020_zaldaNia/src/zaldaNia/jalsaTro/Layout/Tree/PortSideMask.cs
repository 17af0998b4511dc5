/*
 * Powers of two, so sides combine with OR; for example, North|South is 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortSideMask : sbyte
	{
		North = 1,
		East = 2,
		South = 4,
		West = 8,
	}
}
