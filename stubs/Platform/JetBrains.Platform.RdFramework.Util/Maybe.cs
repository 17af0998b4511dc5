// Stand-in for the protocol framework's optional value: a value, or None.
namespace JetBrains.Platform.RdFramework.Util
{
  public struct Maybe<T>
  {
    public static readonly Maybe<T> None = default;

    public Maybe(T value)
    {
      Value = value;
      HasValue = true;
    }

    public bool HasValue { get; }

    public T Value { get; }

    /// <summary>The value; the default when there is none.</summary>
    public T ValueOrDefault => HasValue ? Value : default;
  }
}
