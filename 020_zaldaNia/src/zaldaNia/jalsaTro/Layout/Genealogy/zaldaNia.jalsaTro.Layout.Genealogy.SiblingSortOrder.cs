/*
 * Options for ordering siblings by sex; the zero value turns sex-based sorting off.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy {
	public enum SiblingSortOrder {
		DoNotSortBySex = 0,
		FemaleFirst = 1,
		FemaleAlwaysFirst = 2,
		MaleFirst = 3,
		MaleAlwaysFirst = 4
	}
}
