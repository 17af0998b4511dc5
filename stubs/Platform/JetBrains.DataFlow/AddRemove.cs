// Stand-in for the platform's kind of change of a collection: an item added or removed.
namespace JetBrains.DataFlow
{
  public enum AddRemove
  {
    Add,
    Remove
  }
}
