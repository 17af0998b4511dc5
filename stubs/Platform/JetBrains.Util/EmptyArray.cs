// Stand-in for the platform's one empty array per element type.
namespace JetBrains.Util
{
  public static class EmptyArray<T>
  {
    public static readonly T[] Instance = new T[0];
  }
}
