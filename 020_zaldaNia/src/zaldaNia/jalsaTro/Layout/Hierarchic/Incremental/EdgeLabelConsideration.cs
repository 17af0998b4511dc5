/*
 * Four sbyte-backed choices, from Never to ConsiderForRouting, for when edge labels are taken into
 * account.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum EdgeLabelConsideration : sbyte
	{
		Never,
		ConsiderForSelfLoops,
		ConsiderForDrawing,
		ConsiderForRouting
	}
}
