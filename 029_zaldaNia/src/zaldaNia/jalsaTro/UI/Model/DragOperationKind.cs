namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// The kinds of drag operations.
	/// </summary>
	public enum DragOperationKind
	{
		/// <summary>
		/// A drag that selects items.
		/// </summary>
		Selection,
		
		/// <summary>
		/// A drag started from this side to be dropped elsewhere.
		/// </summary>
		DragSource,

		/// <summary>
		/// A drag received from elsewhere and dropped here.
		/// </summary>
		DropTarget,

		/// <summary>
		/// A drag that changes the size of an item.
		/// </summary>
		Resize
	}
}
