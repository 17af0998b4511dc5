// Stand-in for the platform's id of a value in a property bag.

namespace JetBrains.DataFlow
{
  /// <summary>An id of a value of type T in a property bag; the name is for reading only.</summary>
  public sealed class PropertyId<T>
  {
    private readonly string myName;

    public PropertyId(string name)
    {
      myName = name;
    }

    public override string ToString() => myName;
  }
}
