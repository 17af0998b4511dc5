/*
 * Five sbyte overlap-avoidance modes, from Balanced at 0 to None at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling
{
	public enum OverlapAvoidanceMode : sbyte
	{
		Balanced,
		NodeOverlap,
		LabelOverlap,
		EdgeOverlap,
		None
	}
}
