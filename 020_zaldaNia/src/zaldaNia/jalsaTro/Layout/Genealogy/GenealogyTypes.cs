/*
 * Option values for genealogy layout; VerticalAlignment uses -1, 0 and 1, so Center is the default
 * value.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	public enum VerticalAlignment : int
	{
		Top = -1,
		Center = 0,
		Bottom = 1,
	}

	public enum SexSortOrder : int
	{
		DoNotSortBySex = 0,
		FemaleFirst = 1,
		FemaleAlwaysFirst = 2,
		MaleFirst = 3,
		MaleAlwaysFirst = 4,
	}
}
