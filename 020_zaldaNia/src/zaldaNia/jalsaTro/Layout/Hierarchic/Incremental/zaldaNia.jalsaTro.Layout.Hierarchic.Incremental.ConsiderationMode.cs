/*
 * Four sbyte-backed modes: Never is 0, then self loops, drawing and routing as 1 to 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum ConsiderationMode : sbyte
	{
		Never,
		ConsiderForSelfLoops,
		ConsiderForDrawing,
		ConsiderForRouting,
	}
}
