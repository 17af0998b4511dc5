/*
 * Four sbyte levels, from Never at 0 to ConsiderForRouting at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum EdgeConsideration : sbyte
	{
		Never = 0,
		ConsiderForSelfLoops = 1,
		ConsiderForDrawing = 2,
		ConsiderForRouting = 3,
	}
}
