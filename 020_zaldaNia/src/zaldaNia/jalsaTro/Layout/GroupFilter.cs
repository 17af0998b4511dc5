/*
 * Enumerates how groups are filtered: ignored, only groups, or mixed.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum GroupFilter:sbyte{
		IgnoreGroups=0,
		OnlyGroups=1,
		Mixed=2
	}

}
