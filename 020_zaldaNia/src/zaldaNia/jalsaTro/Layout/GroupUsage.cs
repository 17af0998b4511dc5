/*
 * How groups are taken into account: ignored, exclusively, or mixed.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum GroupUsage: sbyte
	{
		IgnoreGroups = 0,
		OnlyGroups = 1,
		Mixed = 2
	}
}
