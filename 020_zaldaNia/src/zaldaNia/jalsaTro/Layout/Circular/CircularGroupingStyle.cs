/*
 * Four sbyte-backed grouping choices, numbered 0 to 3.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
	public enum CircularGroupingStyle : sbyte
	{
		BccCompact,
		BccIsolated,
		CircularCustomGroups,
		SingleCycle
	}
}
