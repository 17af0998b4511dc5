namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The kind of a change of an item.
	/// </summary>
	public enum ChangeKind {
		/// <summary>
		/// Values are fixed explicitly so that persisted or compared kinds keep their meaning.
		/// </summary>
		Added = 0,
		Moved = 1,
		Removed = 2,
		Changed = 3,
	}
}
