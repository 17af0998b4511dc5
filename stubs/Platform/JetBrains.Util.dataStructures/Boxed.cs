// Stand-in for the platform's box of a value that can be set later and read by all who hold the box.
namespace JetBrains.Util.dataStructures
{
  public sealed class Boxed<T>
  {
    public Boxed()
    {
    }

    public Boxed(T value) => Value = value;

    public T Value { get; set; }
  }
}
