/*
 * Five sbyte-backed overlap policies, with Balanced at 0 and None last at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling
{
	public enum LabelOverlapPolicy : sbyte
	{
		Balanced,
		NodeOverlap,
		LabelOverlap,
		EdgeOverlap,
		None
	}
}
