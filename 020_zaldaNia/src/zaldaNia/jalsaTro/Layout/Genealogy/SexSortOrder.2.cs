/*
 * Enumerates five sort orders by sex, from no sorting to always-first variants.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy{
	public enum SexSortOrder{
		DoNotSortBySex=0,
		FemaleFirst=1,
		FemaleAlwaysFirst=2,
		MaleFirst=3,
		MaleAlwaysFirst=4
	}

}
