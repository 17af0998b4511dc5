/*
 * Declares three sbyte-backed enum values, numbered 0 through 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum GroupInclusion : sbyte
	{
		IgnoreGroups = 0,
		OnlyGroups = 1,
		Mixed = 2,
	}
}
