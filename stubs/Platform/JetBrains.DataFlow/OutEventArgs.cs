// Stand-in for the platform's arguments of an event whose handler gives a value back.
namespace JetBrains.DataFlow
{
  public sealed class OutEventArgs<T>
  {
    public T Out { get; set; }
  }
}
