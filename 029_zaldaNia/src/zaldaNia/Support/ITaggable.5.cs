using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// An item that carries a tag.
  /// </summary>
  public interface ITaggable {
    /// <summary>
    /// An arbitrary object attached to the item; it may be null.
    /// </summary>
    [CanBeNull]
    object Tag { get; set; }
  }
}
