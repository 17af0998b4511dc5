namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Handles a change of the tag of an item.
    /// </summary>
    public delegate void TagChangedHandler(zaldaNia.Support.ITaggable owner, object oldTag, object newTag);
}
