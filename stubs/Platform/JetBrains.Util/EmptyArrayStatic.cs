// Stand-in for the platform's one empty array per element type, asked by the type.
namespace JetBrains.Util
{
  public static class EmptyArray
  {
    public static T[] GetInstance<T>() => EmptyArray<T>.Instance;
  }
}
