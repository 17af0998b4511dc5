namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// The values are given explicitly as 0 to 3, so they stay the same if members are reordered.
	/// </summary>
	public enum CollectionChangeKind
	{
		/// <summary>
		/// Indicates the addition of an item to the tree.
		/// </summary>
		Added = 0,

		/// <summary>
		/// Indicates the movement of an item within the tree.
		/// </summary>
		Moved = 1,

		/// <summary>
		/// Indicates the removal of an item from the tree.
		/// </summary>
		Removed = 2,
	
		/// <summary>
		/// Indicates a change of the tree.
		/// </summary>
		Changed = 3,
	}
}
