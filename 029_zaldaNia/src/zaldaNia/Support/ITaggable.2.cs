using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  ///<summary>
  /// Interface for those entities that can hold user data.
  ///</summary>
  public interface ITaggable
  {
    ///<summary>
    /// User-defined data.
    ///</summary>
    [CanBeNull]
    object Tag { get; set; }
  }
}
