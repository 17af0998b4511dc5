// Stand-in for the protocol framework's property: a value whose changes are fired; an advised handler gets the current
// value first, once there is one.
namespace JetBrains.Collections.Viewable
{
  public interface IViewableProperty<T> : ISource<T>
  {
    T Value { get; set; }

    /// <summary>Fires each new value.</summary>
    ISource<T> Change { get; }

    bool HasValue { get; }
  }
}
