using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {
  /// <summary>
  /// An interface for items which carry a custom tag.
  /// </summary>
  public interface ITaggable {
    /// <summary>
    /// Gets or sets the custom tag for any purpose.
    /// </summary>
    /// <value>The tag.</value>
    [CanBeNull]
    object Tag { get; set; }
  }
}
