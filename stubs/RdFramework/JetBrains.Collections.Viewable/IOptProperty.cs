// Stand-in for the protocol framework's optional property: a property that may have no value yet; an advised handler
// gets the current value first, once there is one.
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Collections.Viewable
{
  public interface IOptProperty<T> : ISource<T>
  {
    T Value { get; set; }

    Maybe<T> Maybe { get; }

    /// <summary>Fires each new value.</summary>
    ISource<T> Change { get; }
  }
}
