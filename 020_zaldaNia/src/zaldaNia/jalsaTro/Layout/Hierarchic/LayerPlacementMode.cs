/*
 * Layer placement modes: Compact (0) or Topmost (1).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayerPlacementMode: sbyte
	{
		Compact = 0,
		Topmost = 1
	}
}
