/*
 * Options for ordering by sex: no sorting, or female or male first, optionally always first.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	public enum SexSortingMode
	{
		DoNotSortBySex = 0,
		FemaleFirst = 1,
		FemaleAlwaysFirst = 2,
		MaleFirst = 3,
		MaleAlwaysFirst = 4
	}
}
