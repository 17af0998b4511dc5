namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Two insertion choices. After is 0, so it is the default value of this enum.
	/// </summary>
	public enum InsertionPosition : int {
		Before = 1,
		After = 0,
	}
}
