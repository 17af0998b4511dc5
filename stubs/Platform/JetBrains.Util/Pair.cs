// Stand-in for the platform's pair of two values, equal when both values are.
namespace JetBrains.Util
{
  public struct Pair<TFirst, TSecond>
  {
    public Pair(TFirst first, TSecond second)
    {
      First = first;
      Second = second;
    }

    public TFirst First { get; }

    public TSecond Second { get; }

    /// <summary>Whether neither value is given, as in a pair not found.</summary>
    public bool IsEmpty() => Equals(First, default(TFirst)) && Equals(Second, default(TSecond));

    public void Deconstruct(out TFirst first, out TSecond second)
    {
      first = First;
      second = Second;
    }
  }
}
