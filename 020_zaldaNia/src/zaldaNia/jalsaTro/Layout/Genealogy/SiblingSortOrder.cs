/*
 * Five sibling orderings: unsorted, female first or male first, with an "Always" variant of each.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	public enum SiblingSortOrder
	{
		DoNotSortBySex,
		FemaleFirst,
		FemaleAlwaysFirst,
		MaleFirst,
		MaleAlwaysFirst
	}
}
