namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Represents a direction that is used by some of the input mode classes.
	/// </summary>
	public enum CompassDirection
	{
		/// <summary>
		/// Indicates that an object is either located to the north or transitions from north.
		/// </summary>
		North,
		/// <summary>
		/// Indicates that an object is either located to the east or transitions from east.
		/// </summary>
		East,
		/// <summary>
		/// Indicates that an object is either located to the south or transitions from south.
		/// </summary>
		South,
		/// <summary>
		/// Indicates that an object is either located to the west or transitions from west.
		/// </summary>
		West,
	}
}
