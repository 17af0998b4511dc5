/*
 * Five sbyte overlap policies, from Balanced at 0 to None at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling
{
	public enum LabelOverlapPolicy : sbyte
	{
		Balanced = 0,
		NodeOverlap = 1,
		LabelOverlap = 2,
		EdgeOverlap = 3,
		None = 4,
	}
}
