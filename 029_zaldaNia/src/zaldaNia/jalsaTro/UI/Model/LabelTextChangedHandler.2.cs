namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A delegate that is used when the text of a label has changed.
	/// </summary>
	/// <param name="label">The label.</param>
	/// <param name="oldText">The text before the change.</param>
	public delegate void LabelTextChangedHandler(ILabel label, string oldText);
}
