namespace zaldaNia.jalsaTro.UI.Input {

	/// <summary>
	/// The four directions of the compass.
	/// </summary>
	public enum CompassDirection {
		/// <summary>
		/// Values run clockwise from North, so (value + 1) % 4 gives the next direction clockwise,
		/// e.g. West 3 becomes North 0.
		/// </summary>
		North = 0,
		East = 1,
		South = 2,
		West = 3,
	}

}
