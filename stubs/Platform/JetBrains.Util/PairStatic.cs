// Stand-in for the platform's maker of pairs.
namespace JetBrains.Util
{
  public static class Pair
  {
    public static Pair<TFirst, TSecond> Of<TFirst, TSecond>(TFirst first, TSecond second) => new Pair<TFirst, TSecond>(first, second);
  }
}
