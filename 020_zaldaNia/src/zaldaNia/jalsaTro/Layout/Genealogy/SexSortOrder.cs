namespace zaldaNia.jalsaTro.Layout.Genealogy {
	/// <summary>
	/// Five sort choices coded 0 to 4; 0 means no sorting by this property.
	/// </summary>
	public enum SexSortOrder {
		DoNotSortBySex = 0,
		FemaleFirst = 1,
		FemaleAlwaysFirst = 2,
		MaleFirst = 3,
		MaleAlwaysFirst = 4,
	}
}
