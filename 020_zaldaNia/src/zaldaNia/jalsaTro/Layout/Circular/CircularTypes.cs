/*
 * Option values for circular layout: a drawing style and a node grouping mode.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
	public enum CircularStyle : sbyte
	{
		Cycle = 0,
		Disk = 1,
		Organic = 2,
	}

	public enum CircularGrouping : sbyte
	{
		BccCompact = 0,
		BccIsolated = 1,
		CircularCustomGroups = 2,
		SingleCycle = 3,
	}
}
