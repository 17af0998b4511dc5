/*
 * Three choices, numbered 0 to 2: ignore groups, only groups, or mixed.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum GroupingMode : sbyte
	{
		IgnoreGroups,
		OnlyGroups,
		Mixed
	}
}
