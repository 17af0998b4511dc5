using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A delegate that is used when the tag of an item has changed.
	/// </summary>
	/// <param name="owner">The owner of the tag.</param>
	/// <param name="oldTag">The tag before the change.</param>
	/// <param name="newTag">The tag after the change.</param>
	public delegate void TagChangedHandler(ITaggable owner, object oldTag, object newTag);
}
