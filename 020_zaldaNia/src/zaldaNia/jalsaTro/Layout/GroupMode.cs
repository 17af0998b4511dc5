/*
 * Sets how group nodes are treated; the zero default ignores groups.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum GroupMode : sbyte {
		IgnoreGroups = 0,
		OnlyGroups = 1,
		Mixed = 2
	}
}
