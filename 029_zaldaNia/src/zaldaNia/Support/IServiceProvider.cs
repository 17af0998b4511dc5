using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  ///<summary>
  /// Provides "Lookup" capabilities.
  ///</summary>
  public interface ILookup
  {
    ///<summary>
    /// Retrieves an instance of <c>type</c>.
    ///</summary>
    [CanBeNull]
    object Lookup([NotNull] System.Type type);
  }

  ///<summary>
  /// Provides the lookup context of an item.
  ///</summary>
  public interface IContextProvider<T>
  {
    ///<summary>
    /// Returns the lookup context for the given item.
    ///</summary>
    [NotNull]
    ILookup GetContext([NotNull] T item);
  }
}
