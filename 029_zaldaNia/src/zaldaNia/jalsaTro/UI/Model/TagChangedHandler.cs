/*
 * Handler signature for tag changes on a taggable owner; it receives the old and new tags.
 */
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {
  public delegate void TagChangedHandler(ITaggable owner, object oldTag, object newTag);
}
