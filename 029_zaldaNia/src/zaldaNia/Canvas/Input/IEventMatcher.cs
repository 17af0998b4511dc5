using System;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Decides whether an event matches.
  /// </summary>
  public interface IEventMatcher {
    /// <summary>
    /// Determines whether the given event matches.
    /// </summary>
    bool Matches(object eventSource, EventArgs eventArg);
  }
}
