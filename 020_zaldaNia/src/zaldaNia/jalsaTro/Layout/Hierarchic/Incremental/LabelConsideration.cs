/*
 * Levels of label handling, from Never (0) up to routing (3).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LabelConsideration: sbyte
	{
		Never = 0,
		ConsiderForSelfLoops = 1,
		ConsiderForDrawing = 2,
		ConsiderForRouting = 3
	}
}
