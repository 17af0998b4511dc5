// Stand-in for the protocol framework's local optional property: a viewable property that starts without a value, or
// with the one given.
namespace JetBrains.Collections.Viewable
{
  public class OptProperty<T> : ViewableProperty<T>, IOptProperty<T>
  {
    public OptProperty()
    {
    }

    public OptProperty(T value) : base(value)
    {
    }
  }
}
