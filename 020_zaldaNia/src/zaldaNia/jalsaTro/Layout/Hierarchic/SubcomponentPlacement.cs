/*
 * Chooses Compact (0) or Topmost (1) placement, stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum SubcomponentPlacement : sbyte
	{
		Compact,
		Topmost
	}
}
