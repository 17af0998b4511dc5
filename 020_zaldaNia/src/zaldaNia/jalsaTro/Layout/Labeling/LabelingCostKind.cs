/*
 * Lists labeling cost kinds with explicit sbyte values 0 to 4; Balanced is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling
{
	public enum LabelingCostKind : sbyte
	{
		Balanced = 0,
		NodeOverlap = 1,
		LabelOverlap = 2,
		EdgeOverlap = 3,
		None = 4
	}
}
