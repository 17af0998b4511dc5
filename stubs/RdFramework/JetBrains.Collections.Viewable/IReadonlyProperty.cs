// Stand-in for the protocol framework's read-only property: its value, maybe none yet, and its changes.
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Collections.Viewable
{
  public interface IReadonlyProperty<T> : ISource<T>
  {
    T Value { get; }

    /// <summary>The value, or none while it has none.</summary>
    Maybe<T> Maybe { get; }

    /// <summary>Fires each new value.</summary>
    ISource<T> Change { get; }
  }
}
