/*
 * Lists four label consideration levels with implicit sbyte values 0 through 3.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LabelConsideration : sbyte
	{
		Never,
		ConsiderForSelfLoops,
		ConsiderForDrawing,
		ConsiderForRouting
	}
}
