// Stand-in for the platform's collection whose changes can be followed.
namespace JetBrains.DataFlow
{
  public interface ICollectionEvents<T> : IReadonlyCollectionEvents<T>
  {
  }
}
