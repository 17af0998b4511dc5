// Stand-in for the protocol framework's kind of a change of a collection: an item added or removed.
namespace JetBrains.Collections.Viewable
{
  public enum AddRemove
  {
    Add,
    Remove
  }
}
