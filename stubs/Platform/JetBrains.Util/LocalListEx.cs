// Stand-in for the platform's helpers of the local list: whether it holds no item, or any.
namespace JetBrains.Util
{
  public static class LocalListEx
  {
    public static bool IsEmpty<T>(this LocalList<T> list) => list.Count == 0;

    public static bool Any<T>(this LocalList<T> list) => list.Count > 0;
  }
}
