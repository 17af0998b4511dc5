namespace zaldaNia.jalsaTro.UI.Input {

	/// <summary>
	/// Determines when a condition applies.
	/// </summary>
	public enum ConditionMode {
		/// <summary>
		/// Values are fixed explicitly, so stored or compared integers keep their meaning if
		/// members are reordered.
		/// </summary>
		Never = 0,
		Union = 1,
		Always = 2,
	}

}
