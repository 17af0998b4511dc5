/*
 * Chooses Incremental (0) or FromScratch (1), stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayoutMode : sbyte
	{
		Incremental,
		FromScratch
	}
}
