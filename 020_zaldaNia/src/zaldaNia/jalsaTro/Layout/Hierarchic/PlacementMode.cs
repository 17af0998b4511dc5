/*
 * Whether placement is incremental (0) or from scratch (1).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum PlacementMode: sbyte
	{
		Incremental = 0,
		FromScratch = 1
	}
}
